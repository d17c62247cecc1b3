/*
 * Draws and drives the 3D structure view: a viewport whose mLayers holds the model, result or
 * design layer groups for the active graphic mode, with text, notes, title block, watermark,
 * contour bars and a view cube drawn on top. Controller changes enter through OnChange, which
 * drops stale mesh, load, result and design visuals first, refreshes what the change touches, and
 * ends in UpdateRender, because the DirectX view is not updated automatically. CameraChanged
 * limits how often fixed-pixel-size objects and text are rescaled, using mPixelSize and a short
 * timer. Zooming, camera persistence, area selection, result animation and sticky notes all work
 * through the same camera and layers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Management;
using IXRARIX.Data.UI;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Utilities;
using IXRARIX.UI.Graphics.Grids;
using IXRARIX.UI.Graphics.Objects;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Meshing;
using IXRARIX.VisualAnalysis.Dialogs;
using static IXRARIX.VisualAnalysis.Data.StickeyNote;

using Ab3d.Cameras;
using Ab3d.Utilities;
using Ab3d.Controls;
using Ab3d.DirectX;
using Ab3d.DirectX.Controls;
using Ab3d.DirectX.Materials;
using Ab3d.Common.Cameras;

using System.IO;
using System.Windows.Interop;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Windows.Threading;
using GraphicMode = IXRARIX.UI.Graphics.GraphicMode;
using IXRARIX.VisualAnalysis.Data.Results;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class GraphicsViewport : BaseGraphics
    {
        #region members
        /// <summary>
        /// Camera width at the last fixed-size refresh. CameraChanged compares the current
        /// orthographic width with it, and Read resets it to 0 so that the next camera change
        /// counts as a full change.
        /// </summary>
        private double mLastCameraWidth;
        /// <summary>
        /// Padding applied to a fitted extent when zooming: 1.05 leaves 5% extra camera width
        /// around the fitted content.
        /// </summary>
        private double mMarginFactor;
        private RubberBanding mRubberBanding;
        /// <summary>
        /// Static, so every instance shares it. The constructor clears it and CameraLoaded sets it
        /// after the first camera setup, so that setup runs once for each newly built viewport.
        /// </summary>
        public static bool HasLoaded;
        ModelLayers mModelLayers;
        ResultLayers mResultLayers;
        DesignLayers mDesignLayers;
        CutPlaneViewingLayer mCutPlaneViewLayer;
        /// <summary>
        /// Horizontal screen axis in world space (up × look), recomputed on every camera change.
        /// </summary>
        Vector3D mWidthDirection;
        /// <summary>
        /// Look direction at the last text repositioning. It starts as the zero vector, which
        /// CameraChanged treats as having no previous direction.
        /// </summary>
        Vector3D mLastTextUpdateDirection;
        /// <summary>
        /// Static handles to the balloon tip controls, set in the constructor so that BalloonTip
        /// and BalloonText can return them without an instance. A later instance overwrites them.
        /// </summary>
        static BalloonDecorator mBalloonDecorator;
        static TextBlock mBalloonTextBox;
        LinearGradientBrushChangedEventHandler mContourBarEventHandler;
        CoordinateAxisSystem mCoordinateAxes;
        /// <summary>
        /// Maps each graphic view to the note view stored on new sticky notes. Indexing it with any
        /// other mode throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<GraphicMode, StickeyNote.NoteView> stickyDictionary = new Dictionary<GraphicMode, StickeyNote.NoteView>
            {
                {GraphicMode.Model, StickeyNote.NoteView.ModelViewNote},
                {GraphicMode.Results, StickeyNote.NoteView.ResultViewNote},
                {GraphicMode.Design, StickeyNote.NoteView.DesignViewNote}
            };

        /// <summary>
        /// Text items gathered from the attached layers. The list is kept between calls so that
        /// UpdateAllText(false) can hand the previous list to the canvas without querying the
        /// layers again.
        /// </summary>
        private List<GraphicText> mAllText = new List<GraphicText>();
        /// <summary>
        /// Timer for the delayed fixed-size refresh. It is created on the first call to
        /// UpdateStaticSizedObjects.
        /// </summary>
        private System.Windows.Forms.Timer mStaticSizedObjectTimer = null;
        /// <summary>
        /// The mPixelSize value last pushed to the visuals by DoStaticSizeUpdate. It decides when a
        /// size change is large enough to apply at once.
        /// </summary>
        protected double lastUpdateSize = 1.0;
        /// <summary>
        /// Multiplier on the model's largest dimension. Read rejects any saved camera value above
        /// this bound as out of range.
        /// </summary>
        private double badFactor = 100;

        // title stuff
        private bool titleBlockMouseIsDown = false;
        /// <summary>
        /// Mouse position and title margin captured when a title drag starts. Later moves are
        /// measured from these values.
        /// </summary>
        private Point titleBlockMouseStart;
        private Thickness titleBlockStartThickness;
        /// <summary>
        /// Draw mode in force before a title drag, restored on mouse up.
        /// </summary>
        private DrawMode savedDrawMode;

        #endregion

        #region constructors

        /// <summary>
        /// Wires the named XAML parts together. The three layer groups, the text and notes
        /// canvases, the view cube and the contour bars are all set up here, and each is reused for
        /// the life of the viewport.
        /// </summary>
        public GraphicsViewport()
        {
            mAllText = new List<GraphicText>();
            lastUpdateSize = 1.0;

            HasLoaded = false;
            mLastCameraWidth = 0.0;
            mPixelSize = 0.0;
            mMarginFactor = 1.05;
            // InitializeComponent must run before any named element below is touched, because it
            // creates them.
            InitializeComponent();

            mRubberBanding = new RubberBanding(RubberbandingScreenCanvas);
            MainViewport.Children.Add(mRubberBanding);

            MainViewport.Children.Add(mGrids.GridPoints);
            ViewportBorder.IsManipulationEnabled = true;
            IsManipulationEnabled = true;

            // All three layer groups are built once and reused. UpdateLayers only changes which of
            // them are children of mLayers. Only the model group is attached at the start, which
            // matches the Model mode set below.
            mModelLayers = new ModelLayers();
            mResultLayers = new ResultLayers(mHorizontalContourBar, mVerticalContourBar, mSideContourBar, mCableContourBar);
            mDesignLayers = new DesignLayers(mDesignContourBar);
            mCutPlaneViewLayer = new CutPlaneViewingLayer();


            mLayers.Children.Add(mModelLayers);

            // The text and notes canvases project 3D points through the Viewport3DVisual that
            // hosts MainViewport's first child, so MainViewport must already have a child at this
            // point.
            Viewport3DVisual mainvp = VisualTreeHelper.GetParent(MainViewport.Children[0]) as Viewport3DVisual;
            mTextDrawingCanvas.SetViewport(mainvp);

            mNotesDrawingCanvas.Viewport = mainvp;

            // Theme brushes come from the application resources. Fixed colours are used when a
            // resource is missing or is not a SolidColorBrush.
            SolidColorBrush m = Application.Current.FindResource("ixrarixPrimaryLight") as SolidColorBrush ?? new SolidColorBrush(Colors.White);
            SolidColorBrush c = Application.Current.FindResource("ixrarixPrimaryDark") as SolidColorBrush ?? new SolidColorBrush(Colors.Tan);

            // The view cube's face labels depend on the project's vertical axis and on a north
            // axis that TopNorth keeps off that vertical.
            mViewCube.CreateModel(CubeViewport, 
                Management.VA.Controller.Project.Criteria.VerticalDirection, 
                TopNorth(Management.VA.Controller.Project.Criteria.VerticalDirection), m, c,
                VAColors.AxisXColorPreference.ColorValue.ToMediaColor(), VAColors.AxisYColorPreference.ColorValue.ToMediaColor(),
                VAColors.AxisZColorPreference.ColorValue.ToMediaColor(),
                false, "Top", "Bottom", VAPreferences.ShowViewCubeCube.BoolValue, VAPreferences.ShowViewCubeAxes.BoolValue);


            BaseGraphics.mActiveGraphicView = GraphicMode.Model;
            // One handler instance serves every contour bar, so a change on any slider simply
            // re-renders the view.
            mContourBarEventHandler = new LinearGradientBrushChangedEventHandler(RangeSliderChanged);

            // The contour bars are placed around the viewport edges and all start hidden.
            // UpdateLayers and the result and design layers decide which ones become visible.
            mHorizontalContourBar.HorizontalAlignment = HorizontalAlignment.Center;
            mHorizontalContourBar.VerticalAlignment = VerticalAlignment.Bottom;
            mHorizontalContourBar.Width = 400;
            mHorizontalContourBar.Visibility = Visibility.Hidden;
            mHorizontalContourBar.LinearGradientBrushChanged += mContourBarEventHandler;

            mVerticalContourBar.HorizontalAlignment = HorizontalAlignment.Left;
            mVerticalContourBar.VerticalAlignment = VerticalAlignment.Center;
            mVerticalContourBar.Height = 400;
            mVerticalContourBar.Visibility = Visibility.Hidden;
            mVerticalContourBar.VerticalLinearGradientBrushChanged += mContourBarEventHandler;

            mSideContourBar.HorizontalAlignment = HorizontalAlignment.Right;
            mSideContourBar.VerticalAlignment = VerticalAlignment.Center;
            mSideContourBar.Height = 400;
            mSideContourBar.Visibility = Visibility.Hidden;
            mSideContourBar.VerticalLinearGradientBrushChanged += mContourBarEventHandler;

            mDesignContourBar.HorizontalAlignment = HorizontalAlignment.Center;
            mDesignContourBar.VerticalAlignment = VerticalAlignment.Bottom;
            mDesignContourBar.Width = 400;
            mDesignContourBar.Visibility = Visibility.Hidden;
            mDesignContourBar.LinearGradientBrushChanged += mContourBarEventHandler;

            mCableContourBar.HorizontalAlignment = HorizontalAlignment.Center;
            mCableContourBar.VerticalAlignment = VerticalAlignment.Top;
            mCableContourBar.Width = 400;
            mCableContourBar.Visibility = Visibility.Hidden;
            mCableContourBar.LinearGradientBrushChanged += mContourBarEventHandler;


            MouseCameraController.SetParent(this);
            MouseCameraController1.SetParent(this);
            UpdateTitleBlock();

            // Kept in static fields so that the static BalloonTip and BalloonText properties can
            // return them.
            mBalloonDecorator = mBalloonTip;
            mBalloonTextBox = mBalloonText;

            WpfMaterial.DefaultGradientBrushTextureSize = 8;
            ViewPortGrid.Background = new SolidColorBrush(VAColors.WindowBackgroundPreference.ColorValue.ToMediaColor());

            mDXViewportView.SceneRendered += new EventHandler(MDXViewportView_SceneRendered);
            // With automatic updates off, the DirectX scene changes only when UpdateRender calls
            // mDXViewportView.Update. Every path that changes visuals must therefore end in
            // UpdateRender.
            mDXViewportView.IsAutomaticallyUpdatingDXScene = false;

            // Touch navigation is turned off on the second camera controller here. OnViewLoaded
            // later turns it on for the first controller.
            MouseCameraController1.IsTouchMoveEnabled = false;
            MouseCameraController1.IsTouchRotateEnabled = false;
            MouseCameraController1.IsTouchZoomEnabled = false;

            // Lets the graphics card preference open this viewport's settings dialog.
            VAPreferences.GraphicsCardSettings.DialogValue = new Action(() => {
                ShowGraphicSettingsDialog();
            });
        }


        // the coordinate transformation doesn't work right otherwise
        static NorthAxis TopNorth(Cartesian vert)
        {
            // Returns the preferred north axis unless it lies along the vertical axis, in which
            // case a fixed horizontal axis is used instead. For vertical Y, a preference of −Y or
            // +Y becomes +Z. For vertical X or Z, a parallel preference becomes +Y. Any other
            // Cartesian value throws.
            NorthAxis pref = (NorthAxis)VAPreferences.DefaultNorthAxis.CurrentOption;
            switch (vert)
            {
                case Cartesian.X:
                    if (pref == NorthAxis.MinusX || pref == NorthAxis.PlusX)
                        pref = NorthAxis.PlusY;
                    return pref;

                case Cartesian.Y:
                    if (pref == NorthAxis.MinusY || pref == NorthAxis.PlusY)
                        pref = NorthAxis.PlusZ;
                    return pref;

                case Cartesian.Z:
                    if (pref == NorthAxis.MinusZ || pref == NorthAxis.PlusZ)
                        pref = NorthAxis.PlusY;
                    return pref;
            }
            throw new IXRARIXException("unknown cartesian");
        }

        /// <summary>
        /// The coordinate axes are created only in OnViewLoaded, so they may still be null here.
        /// </summary>
        public void Close()
        {
            mDXViewportView.Dispose();
            if (mCoordinateAxes != null)
            {
                mCoordinateAxes.Delete();
            }
        }

        #endregion

        #region get/set


        public RubberBanding RubberBanding { get { return mRubberBanding; } }

        /// <summary>
        /// Only records the mode. Attaching the matching layers is left to UpdateLayers.
        /// </summary>
        public void UpdateGraphicViewType(GraphicMode newType)
        {
            BaseGraphics.mActiveGraphicView = newType;
        }

        /// <summary>
        /// Relies on the enum order: any mode whose value is at or below Design counts as a graphic
        /// view.
        /// </summary>
        public static bool IsActiveGraphicWindow
        {
            get { return BaseGraphics.mActiveGraphicView <= GraphicMode.Design; }
        }

        public static bool IsActiveReport
        {
            get { return GraphicMode.ReportView == BaseGraphics.mActiveGraphicView; }
        }

        public static bool IsActiveModelView
        {
            get { return BaseGraphics.mActiveGraphicView == GraphicMode.Model; }
        }

        public static bool IsActiveResultlView
        {
            get { return GraphicMode.Results == BaseGraphics.mActiveGraphicView; }
        }

        public static bool IsActiveDesignView
        {
            get { return GraphicMode.Design == BaseGraphics.mActiveGraphicView; }
        }


        public static BalloonDecorator BalloonTip
        {
            get { return mBalloonDecorator; }
        }

        public static TextBlock BalloonText
        {
            get { return mBalloonTextBox; }
        }
        #endregion

        #region WorkWithModel

        /// <summary>
        /// Filter of the active view, or null for any mode other than Model, Results or Design.
        /// Callers guard against that null with ?. .
        /// </summary>
        public static VAFilter ActiveGraphicFilter
        {
            get 
            {
                switch (BaseGraphics.mActiveGraphicView)
                {
                    case GraphicMode.Model:
                        return VAModelFilter.Filter;
                    case GraphicMode.Results:
                        return VAResultFilter.Filter;
                    case GraphicMode.Design:
                        return VADesignFilter.Filter;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Applies one controller change in a fixed order. Stale generated visuals are dropped
        /// first so that later redraws start clean. Then the title block, layer attachments,
        /// per-object visuals, text and grids are refreshed, and the method always ends with
        /// UpdateRender. Several blocks can act on one change; for example, a ShowLoads
        /// FilterChange in Results view both re-attaches layers and resets the service case layer.
        /// </summary>
        internal void OnChange(Change change)
        {
            CheckResultVisuals(change);

            UpdateTitleBlock();

            // A successful analysis while Results is shown rebuilds the result layers.
            // CheckAnalysisResults has already cleared the old ones.
            if (change.Type == ChangeType.AnalysisDone && !change.HasError &&
                BaseGraphics.mActiveGraphicView == GraphicMode.Results)
            {
                UpdateLayers(GraphicMode.Results);
            }

            // In Results view, the undisplaced model is shown by attaching or detaching the whole
            // model layer group. The Contains guards keep it from being added twice.
            if (change is FilterChange && ActiveViewType == GraphicMode.Results)
            {
                if (!VAResultFilter.Filter.ShowUnDisplaced)
                {
                    if (mLayers.Children.Contains(mModelLayers))
                    {
                        mLayers.Children.Remove(mModelLayers);
                    }
                }
                else if (!mLayers.Children.Contains(mModelLayers))
                {
                    mLayers.Children.Add(mModelLayers);
                }
                FilterChange fc = change as FilterChange;
                // These properties change which loads or model are drawn under the results. Any
                // running animation, whose frames show the old state, is stopped first.
                if (fc.ChangedProperty == "VisibleResultCase" ||
                    fc.ChangedProperty == "ShowLoads" ||
                    fc.ChangedProperty == "ShowUnDisplaced")
                {
                    if (Animating)
                        StopAnimating(false);
                    mModelLayers.SetServiceCaseLayer(VAResultFilter.Filter.VisibleResultCase);
                }
            }

            // Design view uses the same attach and detach rule, driven by OverlayModel.
            if (change is FilterChange && ActiveViewType == GraphicMode.Design)
            {
                if (!VADesignFilter.Filter.OverlayModel)
                {
                    if (mLayers.Children.Contains(mModelLayers))
                    {
                        mLayers.Children.Remove(mModelLayers);
                    }
                }
                else if (!mLayers.Children.Contains(mModelLayers))
                {
                    mLayers.Children.Add(mModelLayers);
                }
                if ((change as FilterChange).ChangedProperty == "ShowLoads")
                {
                    mModelLayers.SetServiceCaseLayer();
                }
            }

            // In Model view, the service case layer is rebuilt only when loads are turned on.
            if (change is FilterChange && ActiveViewType == GraphicMode.Model &&
                (change as FilterChange).ChangedProperty == "ShowLoads" && VAModelFilter.Filter.ShowLoads)
            {
                mModelLayers.SetServiceCaseLayer(VAModelFilter.Filter.VisibleServiceCase);
            }

            if (change is FilterChange && (change as FilterChange).ChangedProperty == "ShowSupports")
            {
                // Plate supports are redrawn only if at least one area side has a non-free
                // support.
                if (Management.VA.Controller.Project.Model.AreaSides.Any(s => !s.Support.IsFree))
                {
                    mModelLayers.UpdatePlateSupports();
                }
            }

            if (change is FilterChange && (change as FilterChange).ChangedProperty == "ObjectScaling")
            {
                UpdateStaticSizedObjects();
            }

            // For data changes, visuals of removed objects are removed and visuals of added and
            // modified objects are updated. The load types touched are collected so that all loads
            // of those types in the visible service case can be refreshed afterwards.
            if (change.Type == ChangeType.Data)
            {                
                List<Type> loadTypeChanged = new List<Type>();
                // Removed load cases have no visual of their own. Their layer is dropped and the
                // visible service case layer is applied again.
                foreach (BaseData d in change.Removed)
                {
                    if ((d is Load) && (!loadTypeChanged.Contains(d.GetType())))
                    {
                        loadTypeChanged.Add(d.GetType());
                    }

                    if (d.HasVisual)
                    {
                        var vis3d = (d.Visual as VABaseVisual3D);
                        if (vis3d != null)
                        {
                            vis3d.RemoveVisual();
                        }
                    }
                    else if (d is LoadCase)
                    {
                        mModelLayers.RemoveLoadCase(d as LoadCase);
                        if (VAModelFilter.Filter.VisibleServiceCase != null)
                        {
                            mModelLayers.SetServiceCaseLayer(VAModelFilter.Filter.VisibleServiceCase);
                        }
                    }
                }

                foreach (BaseData d in change.Added)
                {
                    if ((d is Load) && (!loadTypeChanged.Contains(d.GetType())))
                    {
                        loadTypeChanged.Add(d.GetType());
                    }

                    var vis3d = (d.Visual as VABaseVisual3D);
                    if (vis3d != null)
                    {
                        vis3d.Update();
                    }
                }

                // Modified loads skip the individual update here, because the type pass below
                // refreshes them together with the other loads of the same type.
                foreach (BaseData d in change.Modified)
                {
                    if ((d is Load) && (!loadTypeChanged.Contains(d.GetType())))
                    {
                        loadTypeChanged.Add(d.GetType());
                    }
                    else
                    {
                        var vis3d = (d.Visual as VABaseVisual3D);
                        if (vis3d != null)
                        {
                            vis3d.Update();
                        }
                    }
                }

                // GetType matches exact types only. Editing one load of a class refreshes every
                // load of exactly that class in the visible service case, but not loads of a
                // subclass.
                if (VAModelFilter.Filter.VisibleServiceCase != null)
                {
                    foreach (Type loadType in loadTypeChanged)
                    {
                        foreach (Load ld in VAModelFilter.Filter.VisibleServiceCase.Loads.Where(l => l.GetType() == loadType))
                        {
                            var vis3d = (ld.Visual as VABaseVisual3D);
                            if (vis3d != null)
                            {
                                vis3d.Update();
                            }
                        }
                    }
                }
            }
            else if (change.Type == ChangeType.Selection)
            {
                // For selection changes, each modified object with a visual redraws its selection
                // look. Notes follow if any exist, and text is rebuilt in highlight mode.
                foreach (var o in change.Modified)
                {
                    if (o.HasVisual)
                    {
                        var vo = (o.Visual as VABaseVisual3D);
                        if (vo != null)
                        {
                            vo.UpdateSelection();
                        }
                    }
                }

                if (Management.VA.Controller.Project.Notes.Count() > 0)
                {
                    UpdateNotes();
                }

                if (ActiveGraphicFilter?.HighlightMode ?? false)
                {
                    UpdateAllText(true);
                }

                mResultLayers.SelectionChanged();
            }
            else if (change.Type == ChangeType.NoAction || change.Type == ChangeType.Criteria)
            {
                // A NoAction change, or any change that is not a CriteriaChange, gives cc == null
                // and so reloads every visual. A CriteriaChange reloads only when the vertical
                // direction, member location or connections changed. The view cube labels are
                // refreshed in every case.
                CriteriaChange cc = change as CriteriaChange;
                if (cc == null || cc.VerticalDirection || cc.MemberLocation || cc.ChangedConnections)
                {
                    LoadAllVisuals();
                }

                mViewCube.SetupFaceText(Management.VA.Controller.Project.Criteria.VerticalDirection, TopNorth(Management.VA.Controller.Project.Criteria.VerticalDirection), "Top", "Bottom", ActiveGraphicFilter?.ViewCube ?? true, ActiveGraphicFilter?.ViewAxes ?? true);
            }
            else if (change.Type == ChangeType.Window)
            {
                // Window changes that carry a filter change are dispatched on the property name.
                if (change is FilterChange)
                {
                    FilterChange fc = (FilterChange)change;
                    VAFilter filter = ActiveGraphicFilter;
                    if (fc.ChangedProperty == "DrawingQuality" ||
                        fc.ChangedProperty == "HighlightMode" ||
                        fc.ChangedProperty == "ColorMode")
                    {
                        // Drawing quality, highlight and colour changes rebuild the geometry for
                        // the filter's object type. The result and design views also rebuild model
                        // geometry when the model is shown beneath them.
                        if (fc.ObjectType == typeof(VAModelFilter))
                        {
                            BaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.MODEL_OBJECT);
                        }
                        else if (fc.ObjectType == typeof(VAResultFilter))
                        {
                            BaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.RESULT_OBJECT);
                            if (VAResultFilter.Filter.ShowUnDisplaced)
                            {
                                BaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.MODEL_OBJECT);
                            }
                        }
                        else if (fc.ObjectType == typeof(VADesignFilter))
                        {
                            BaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.DESIGN_OBJECT);
                            if (VADesignFilter.Filter.OverlayModel)
                            {
                                BaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.MODEL_OBJECT);
                            }
                        }
                    }
                    else if (fc.ChangedProperty == "ShowAreaShrink")
                    {
                        LoadAllVisuals();
                    }
                    else if (fc.ChangedProperty == "CutPlaneFilter")
                    {
                        // A cut plane change re-evaluates visibility and redraws the generated
                        // loads and meshes.
                        BaseVisual3D.UpdateFilterVisibilities();
                        mModelLayers.DrawGeneratedLoads();
                        mModelLayers.DrawMeshedPlates();
                        mModelLayers.DrawMeshedMembers();
                    }
                    else if (fc.ChangedProperty == "ShowProjectTitle")
                    {
                        if (filter.ShowProjectTitle)
                        {
                            mTitleBlock.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            mTitleBlock.Visibility = Visibility.Hidden;
                        }
                    }
                    else if (fc.ChangedProperty == "ShowAxes")
                    {
                        // The axes are attached or detached as a viewport child. The Contains
                        // guards prevent duplicates.
                        if (filter.ShowAxes)
                        {
                            if (!MainViewport.Children.Contains(mCoordinateAxes))
                            {
                                MainViewport.Children.Add(mCoordinateAxes);
                            }
                        }
                        else if (MainViewport.Children.Contains(mCoordinateAxes))
                        {
                            MainViewport.Children.Remove(mCoordinateAxes);
                        }
                    }
                    else if (fc.ChangedProperty == "ViewCube" || fc.ChangedProperty == "ViewAxes")
                    {
                        mViewCube.SetupFaceText(Management.VA.Controller.Project.Criteria.VerticalDirection, TopNorth(Management.VA.Controller.Project.Criteria.VerticalDirection), "Top", "Bottom", filter.ViewCube, filter.ViewAxes);
                    }
                }
            }
            else if (change.Type == ChangeType.Units)
            {
                // A unit change only relabels legends and diagrams, and only when results exist
                // and Results view is shown.
                if (ActiveViewType == GraphicMode.Results)
                {
                    if (Management.VA.Controller.Project.Results.Count() > 0)
                    {
                        mResultLayers.UpdateAllLegendsAndDiagrams();
                    }
                }
            }
            else if (change.Type == ChangeType.MeshingDone)
            {
                mModelLayers.DrawMeshedPlates();
            }
            else if (change.Type == ChangeType.MemberMeshingDone)
            {
                mModelLayers.DrawMeshedMembers();
            }
            else if (change.Type == ChangeType.DesignDone)
            {
                if (ActiveViewType == GraphicMode.Design)
                {
                    UpdateLayers(GraphicMode.Design);
                }
            }
            else if (change.Type == ChangeType.AreaLoadsDone)
            {
                mModelLayers.DrawGeneratedLoads();
            }

            // Text is rebuilt for data, window and unit changes, but only while some layer group
            // is attached.
            if (mLayers.Children.Contains(mModelLayers) ||
                mLayers.Children.Contains(mResultLayers) ||
                mLayers.Children.Contains(mDesignLayers))
            {
                //
                // these may need text changes
                //
                if (change.Type == ChangeType.Data ||
                    change.Type == ChangeType.Window ||
                    change.Type == ChangeType.Units)
                {
                    UpdateAllText(true);
                }
            }

            // Completion events rebuild the text of the view that shows their output. For
            // generated area loads, this happens only when load values are displayed.
            if (change.Type == ChangeType.DesignDone && ActiveViewType == GraphicMode.Design)
            {
                UpdateAllText(true);
            }
            else if(change.Type == ChangeType.AnalysisDone && ActiveViewType == GraphicMode.Results)
            {
                UpdateAllText(true);
            }
            else if(change.Type == ChangeType.AreaLoadsDone && ActiveViewType == GraphicMode.Model && VAModelFilter.Filter.ShowLoadValues)
            {
                UpdateAllText(true);
            }

            // Grid, NoAction and Project changes reload the grid settings and redraw the
            // transparent grid from scratch.
            if (change.Type == ChangeType.Grid)
            {
                SetGridsFromManager();
                mTransparentGrids.Children.Clear();
                mGrids.DrawGrid(ref mTransparentGrids);
            }
            else if (change.Type == ChangeType.NoAction || change.Type == ChangeType.Project)
            {
                SetGridsFromManager();
                mTransparentGrids.Children.Clear();
                mGrids.DrawGrid(ref mTransparentGrids);
            }

            // Always the last step, because the DirectX view is not updated automatically.
            UpdateRender(true);
        }

        public override Size MeasureGraphicText(string theText)
        {
            // The canvas's pixel measurement is scaled by mPixelSize on both axes; for example,
            // 50×12 pixels at 0.2 gives 10×2.4. The result is zero until mPixelSize has been
            // computed.
            Size s1 = mTextDrawingCanvas.MeasureText(theText);
            Size actual = new Size(s1.Width * mPixelSize, s1.Height * mPixelSize);
            return actual;
        }

        private void UpdateWatermark()
        {
            // The first matching text is chosen: free trial, then educational, then a design view
            // without the design level. Otherwise the text is empty.
            if (LicenseeInformation.License == LicenseType.FreeTrial)
            {
                mWatermarkCanvas.Text = "Free Trial";
            }
            else if (LicenseeInformation.License == LicenseType.Educational)
            {
                mWatermarkCanvas.Text = "Educational";
            }
            else if (IsActiveDesignView && !LicenseeInformation.VAHasDesign)
            {
                mWatermarkCanvas.Text = "Please upgrade to the 'design' level.";
            }
            else
            {
                mWatermarkCanvas.Text = string.Empty;
            }

            // The transform is reset before measuring so that DesiredSize is the untransformed
            // size. The text is then shifted left by its own width and down by a quarter of its
            // height, then moved to 98% of the viewport width, which right-aligns it near the
            // edge. For example, a 120-wide text in a 1000-wide viewport ends at x 980.
            if (mWatermarkCanvas.Text.Length > 0)
            {
                mWatermarkCanvas.RenderTransform = Transform.Identity;
                mWatermarkCanvas.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                Size desired = mWatermarkCanvas.DesiredSize;
                TransformGroup group = new TransformGroup();
                group.Children.Add(new TranslateTransform(-desired.Width, desired.Height / 4.0));
                group.Children.Add(new TranslateTransform(0.98 * MainViewport.ActualWidth, 0));
                mWatermarkCanvas.RenderTransform = group;
            }
        }

        public void UpdateRender(bool canWait)
        {
            // A progress indicator is shown around the explicit DirectX update, which is the only
            // thing that redraws the scene here. The watermark is refreshed first so that its
            // position matches the current width.
            ThreadedProgress tp = new ThreadedProgress();
            tp.Start(CancelTaskProgress.Build(Product.Information.Name, "Rendering View"), Application.Current.MainWindow, false);
            UpdateWatermark();
            mDXViewportView.Update();
            tp.Stop();
        }

        private void CheckResultVisuals(Change change)
        {
            // This runs before anything is redrawn in OnChange, so visuals tied to an invalidated
            // mesh, generated loads, results or unity checks are removed first.
            CheckMesh(change);
            CheckGeneratedLoads(change);
            CheckAnalysisResults(change);
            CheckDesignResults(change);
        }

        private void CheckMesh(Change change)
        {
            if (change.DeleteMesh)
            {
                if(mModelLayers != null)
                {
                    mModelLayers.DeleteMesh();
                    // The list is built with ToList before the loop, so the RemoveVisual calls
                    // inside it do not run against a live enumeration of the layer children. Only
                    // the design visuals of meshed plates are removed.
                    foreach (var pdv in mDesignLayers.Children.OfType<GraphicObjectLayer>().SelectMany(l => l.Children.OfType<PlateDesignVisual>()).ToList())
                    {
                        if(pdv.IsMeshed)
                        {
                            pdv.RemoveVisual();
                        }
                    }
                }
            }
        }

        private void CheckGeneratedLoads(Change change)
        {
            if (change.DeleteAreaLoads)
            {
                if(mModelLayers!=null)
                mModelLayers.DeleteGeneratedLoads();
            }
        }

        private void CheckAnalysisResults(Change change)
        {
            if (mResultLayers != null)
            {
                // Result loads and result layers are cleared both when results are invalidated and
                // when a new analysis finishes. UpdateLayers then rebuilds them from the new
                // results.
                if (change.DeleteAnalysisResults || change.Type == ChangeType.AnalysisDone)
                {
                    mModelLayers?.DeleteResultLoads();
                    mResultLayers.ClearLayers();
                }
            }
        }

        private void CheckDesignResults(Change change)
        {
            // Unity checks follow the same rule: they are cleared when invalidated and before a
            // new design is shown.
            if (change.DeleteUnityChecks || change.Type == ChangeType.DesignDone)
            {
                if (mDesignLayers != null)
                {
                    mDesignLayers.DeleteUnityChecks();
                }
            }
        }


        /// <summary>
        /// Rebuilds every visual from the project. Existing visuals are cleared, then each
        /// selectable object resets and redraws its own visual. Loads are drawn only when their
        /// parent is the visible service case, and a moving load case only when it is itself the
        /// visible case. Legends, grids, generated loads and meshes follow, and unity checks are
        /// discarded.
        /// </summary>
        public void LoadAllVisuals()
        {

            MouseCameraController.SetParent(this);
            MouseCameraController1.SetParent(this);

            // The pixel size is computed only if it has never been set, because visual sizes
            // depend on it.
            if (mPixelSize <= 0)
            {
                mPixelSize = CalculatePixelSize();
            }
            //
            // update NonRelative3DText
            //
            OnPreferencesChanged(null);

            BaseVisual3D.ClearAllVisuals();
            mResultLayers.ClearVisuals();
            foreach (var obj in Management.VA.Controller.Project.AllSelectableObjects)
            {
                obj.ResetVisual();

                Load l = obj as Load;
                if (l != null)
                {
                    if (l.Parent != VAModelFilter.Filter.VisibleServiceCase)
                        continue;
                }
                MovingLoadCase mlc = obj as MovingLoadCase;
                if (mlc != null)
                {
                    if (mlc != VAModelFilter.Filter.VisibleServiceCase)
                        continue;
                }
                VABaseVisual3D vis = obj.Visual as VABaseVisual3D;
                if (vis != null)
                {
                    vis.Update();
                }
            }
            mResultLayers.UpdateAllLegendsAndDiagrams();
            mGrids.DrawGrid(ref mTransparentGrids);
            mModelLayers.DrawGeneratedLoads();
            mModelLayers.DrawMeshedPlates();
            mModelLayers.DrawMeshedMembers();
            mDesignLayers?.DeleteUnityChecks();
        }

        private void UpdateAllText(bool reloadTextItems = true)
        {
            // Notes are refreshed first in every case. Each graphic view clears the text and
            // returns early when neither it nor the model shown beneath it has any text enabled.
            // Other modes return without touching the text.
            this.mNotesDrawingCanvas.UpdateText(BaseGraphics.ActiveViewType);
            switch (ActiveViewType)
            {
                case GraphicMode.Model: 
                    if (!VAModelFilter.Filter.HaveAnyText)
                    {
                        mTextDrawingCanvas.ClearAllText();
                        return;
                    }
                    break;
                case GraphicMode.Results:
                    if (!VAResultFilter.Filter.HaveAnyText && !(VAResultFilter.Filter.ShowUnDisplaced && VAModelFilter.Filter.HaveAnyText))
                    {
                        mTextDrawingCanvas.ClearAllText();
                        return;
                    }
                    break;
                case GraphicMode.Design:
                    if (!VADesignFilter.Filter.HaveAnyText && !(VADesignFilter.Filter.OverlayModel && VAModelFilter.Filter.HaveAnyText))
                    {
                        mTextDrawingCanvas.ClearAllText();
                        return;
                    }
                    break;
                default:
                    return;
            }

            // When reloading, the list is rebuilt from the attached layers. Because InsertRange(0)
            // puts each later group in front, the final order is design text, then result text,
            // then model text. Without reloading, the previous list is handed to the canvas again.
            if (reloadTextItems)
            {
                mTextDrawingCanvas.ClearAllText();
                mAllText = new List<GraphicText>();
                if (mLayers.Children.Contains(mModelLayers))
                {
                    mAllText.InsertRange(0, GetText(mModelLayers, VAModelFilter.Filter));
                    mModelLayers.UpdateText(mCamera);
                }
                if (mLayers.Children.Contains(mResultLayers))
                {
                    mAllText.InsertRange(0, GetText(mResultLayers, VAResultFilter.Filter));
                }
                if (mLayers.Children.Contains(mDesignLayers))
                {
                    mAllText.InsertRange(0, GetText(mDesignLayers, VADesignFilter.Filter));
                }
            }

            if (mAllText.Count > 0)
            {
                mTextDrawingCanvas.UpdateText(mAllText);
            }
            else
            {
                mTextDrawingCanvas.ClearAllText();
            }
        }

        static IEnumerable<GraphicText> GetText(GraphicObjectLayer layer, VAFilter filter)
        {
            // Flattens the text of layer visuals that pass the filter. In highlight view mode,
            // only selected objects contribute. Null text lists and null items are dropped.
            return layer.VisibleVisualObjects().Where(vis => vis.FilterVisible && (!filter.HighLightViewMode || vis.DataObject.IsSelected)).Select(vis => vis.Text).Where(list => list != null).SelectMany(list => list).Where(text => text != null);
        }

        private void UpdateTitleBlock()
        {
            // Builds a multi-line block from the title, file name, billing information, notes,
            // active case, cut view, build and current date. With no project open, the text is
            // empty.
            if (mTitleBlock != null)
            {
                string title = "";
                if (Management.VA.Controller.IsProjectOpen)
                {
                    if (Management.VA.Controller.Project.Criteria.ProjectTitle.Length > 0)
                    {
                        title += Management.VA.Controller.Project.Criteria.ProjectTitle + "\n";
                    }
                    title += Management.VA.Controller.FullFileName + "\n";
                    if (Management.VA.Controller.Project.Criteria.BillingInformation.Length > 0)
                    {
                        title += Management.VA.Controller.Project.Criteria.BillingInformation + "\n";
                    }
                    if (Management.VA.Controller.Project.Criteria.ProjectNotes.Length > 0)
                    {
                        // Multi-line notes show only the first line, cut to 40 characters,
                        // followed by "...". For example, a 55-character first line shows its
                        // first 40 characters. A single-line note is shown whole.
                        string[] lines = Management.VA.Controller.Project.Criteria.ProjectNotes.Replace("\r", "").Split('\n');
                        if (lines.Length == 1)
                        {
                            title += Management.VA.Controller.Project.Criteria.ProjectNotes + "\n";
                        }
                        else
                        {
                            if (lines[0].Length < 40)
                            {
                                title += lines[0] + "...\n";
                            }
                            else
                            {
                                title += lines[0].Substring(0, 40) + "...\n";
                            }
                        }
                    }
                    if (ActiveViewType == GraphicMode.Model && VAModelFilter.Filter.VisibleServiceCase != null)
                    {
                        title += "Service Case: " + VAModelFilter.Filter.VisibleServiceCase.NameWithStatus + "\n";
                    }
                    else if (ActiveViewType == GraphicMode.Results && VAResultFilter.Filter.VisibleResultCase != null)
                    {
                        title += "Result Case: " + VAResultFilter.Filter.VisibleResultCase.FullName + "\n";
                    }
                    else if (ActiveViewType == GraphicMode.Design)
                    {
                        title += "Design View, Unity Checks" + "\n";
                    }

                    ICutPlaneFilter f = VAModelFilter.Filter.CutPlaneFilter;
                    // The cut view line appears only when exactly one cut plane is defined and cut
                    // planes are not all ignored.
                    if (f.CutPlanes.Count == 1 && !f.IgnoreAll)
                    {
                        string name = f.CutPlanes.First()?.Name ?? "";
                        title += "Cut View: " + name + "\n";
                    }

                    title += "IXRARIX " + Product.Information.ProductBuild + "\n";
                    title += DateTime.Now.ToLongDateString() + "\n";
                }
                mTitleBlock.Text = title;
                // Visibility follows ShowProjectTitle of the active filter. With no active filter,
                // the block is hidden.
                mTitleBlock.Visibility = (ActiveGraphicFilter?.ShowProjectTitle ?? false ? Visibility.Visible : Visibility.Hidden);
                if (mTitleBlock.Visibility == Visibility.Visible)
                {
                    // The font comes from the title font preference. Family, size, italic and bold
                    // are copied, and stretch is always normal.
                    System.Drawing.Font ft = TextUtility.ToDrawingFont(VAPreferences.GraphicTitleFont.FontValue);
                    FontFamily fm = new FontFamily(ft.FontFamily.Name);
                    FontStyle fstyle = FontStyles.Normal;
                    FontWeight fw = FontWeights.Normal;
                    FontStretch fs = FontStretches.Normal;
                    if (ft.Italic)
                    {
                        fstyle = FontStyles.Italic;
                    }
                    if (ft.Bold)
                    {
                        fw = FontWeights.Bold;
                    }
                    mTitleBlock.FontFamily = fm;
                    mTitleBlock.FontSize = ft.Size;
                    mTitleBlock.FontStretch = fs;
                    mTitleBlock.FontStyle = fstyle;
                    mTitleBlock.FontWeight = fw;

                }
            }
        }
        #endregion

        #region events
        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // The setup runs once, with mCoordinateAxes acting as the done flag. Both camera
            // controllers pan with the right button and have wheel zoom off. Rotation needs the
            // right button plus Alt on the first controller, or plus Shift on the second. Touch is
            // enabled on the first controller only.
            if (mCoordinateAxes != null)
            {
                return;
            }

            // Hide the rotation cursor
            MouseCameraController.IsRotateCursorShownOnMouseOver = false;
            MouseCameraController.IsMouseWheelZoomEnabled = false;
            MouseCameraController.MoveCameraConditions = Ab3d.Controls.MouseCameraController.MouseAndKeyboardConditions.RightMouseButtonPressed;
            MouseCameraController.RotateCameraConditions = Ab3d.Controls.MouseCameraController.MouseAndKeyboardConditions.RightMouseButtonPressed | Ab3d.Controls.MouseCameraController.MouseAndKeyboardConditions.AltKey;
            MouseCameraController.IsTouchMoveEnabled = true;
            MouseCameraController.IsTouchRotateEnabled = true;
            MouseCameraController.IsTouchZoomEnabled = true;
            MouseCameraController1.IsRotateCursorShownOnMouseOver = false;
            MouseCameraController1.IsMouseWheelZoomEnabled = false;
            MouseCameraController1.MoveCameraConditions = Ab3d.Controls.MouseCameraController.MouseAndKeyboardConditions.RightMouseButtonPressed;
            MouseCameraController1.RotateCameraConditions = Ab3d.Controls.MouseCameraController.MouseAndKeyboardConditions.RightMouseButtonPressed | Ab3d.Controls.MouseCameraController.MouseAndKeyboardConditions.ShiftKey;
            mCoordinateAxes = new CoordinateAxisSystem(mTransparentGrids, null, null, null, Double.NaN);
            MainViewport.Children.Add(mCoordinateAxes);

            UpdateCameraLighting();
        }

        private void UpdateCameraLighting()
        {
            // Sets a fixed grey ambient light and a partly transparent grey directional light.
            // CameraChanged keeps the directional light aimed along the view.
            mAmbientLight.Color = Color.FromRgb(75, 75, 75);
            mLight1.Color = Color.FromArgb(150, 150, 150, 150);
        }

        private void CameraLoaded(object sender, RoutedEventArgs e)
        {
            // One-time camera setup, guarded by the static HasLoaded. Camera change events are not
            // hooked in the designer. A negative near plane and a positive far plane of equal size
            // keep geometry on both sides of the camera drawn. Axis visibility follows the model
            // filter, and the text canvas gets the label font.
            if (!HasLoaded)
            {
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    MainViewport.Camera.Changed += new EventHandler(CameraChanged);
                }
                mCamera.NearPlaneDistance = -10000;
                mCamera.FarPlaneDistance = 10000;
                UpdateStaticSizedObjects();
                mViewCube.SetCubeCamera(mCamera.CurrentCamera.LookDirection, mCamera.CurrentCamera.UpDirection);
                HasLoaded = true;
                mCamera.ShowCameraLight = ShowCameraLightType.Auto;
                UpdateCameraLighting();

                // Show Axes?
                if (VAModelFilter.Filter.ShowAxes)
                {
                    if (!MainViewport.Children.Contains(mCoordinateAxes))
                    {
                        MainViewport.Children.Add(mCoordinateAxes);
                    }
                }
                else if (MainViewport.Children.Contains(mCoordinateAxes))
                {
                    MainViewport.Children.Remove(mCoordinateAxes);
                }
                InitializeTextCanvas(mTextDrawingCanvas, VAPreferences.GraphicLabelFont);
            }
        }

        public Point3D? GetAWorldPoint(Point p)
        {
            // Get the 3D point on the plane that lies at the camera target
            Point3D planePoint;
            // The camera position and look direction are passed to GetMousePositionOnPlane. The
            // method returns null when there is no hit or when the hit equals the camera position.
            Point3D cp = mCamera.CurrentCamera.Position;
            Vector3D cd = mCamera.CurrentCamera.LookDirection;
            if (mCamera.GetMousePositionOnPlane(p, cp, cd, out planePoint))
            {
                if (planePoint == mCamera.GetCameraPosition())
                {
                    return null;
                }
                return planePoint;
            }
            return null;
        }

        public static void OnProjectClosed()
        {
            // Clearing is skipped while the main window is closing. Because of ?? true, a missing
            // application or main window is treated the same way.
            if ((Application.Current?.MainWindow as MainWindow)?.AreClosing ?? true)
            {
                return;
            }
            BaseVisual3D.ClearAllVisuals();
        }
        double StaticObjectChangePercent
        {
            // The percentage of camera width change that triggers a fixed-size refresh. Larger
            // models tolerate more change: under 100 nodes 5%, under 1000 10%, under 5000 25%,
            // otherwise 50%.
            get
            {
                if (Management.VA.Controller.Project.Model.Nodes.Count < 100)
                {
                    return 5.0;
                }
                else if (Management.VA.Controller.Project.Model.Nodes.Count < 1000)
                {
                    return 10.0;
                }
                else if (Management.VA.Controller.Project.Model.Nodes.Count < 5000)
                {
                    return 25.0;
                }
                return 50.0;
            }
        }

        public Viewport3D Viewport
        {
            get
            {
                return MainViewport;
            }
        }

        public void WindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateStaticSizedObjects();
        }

        void CameraChanged(object sender, EventArgs e)
        {
            // Assumes an orthographic camera. Fixed-size objects are refreshed only when the width
            // has moved by more than StaticObjectChangePercent relative to the new width. With a
            // 25% threshold, going from 100 to 80 gives exactly 25% and is skipped, while going to
            // 79 gives about 26.6% and refreshes.
            if (MainViewport == null) { return; }
            bool update = false;
            if (mLastCameraWidth != ((OrthographicCamera)MainViewport.Camera).Width)
            {
                double cameraWidth = ((OrthographicCamera)MainViewport.Camera).Width;
                double percentDifference = (Math.Abs(cameraWidth - mLastCameraWidth) / cameraWidth) * 100.0;
                if (percentDifference > StaticObjectChangePercent)
                {
                    UpdateStaticSizedObjects();
                    mLastCameraWidth = cameraWidth;
                    update = true;
                }
            }

            // The view cube, the width direction and the light direction follow every camera
            // change.
            mViewCube.SetCubeCamera(mCamera.CurrentCamera.LookDirection, mCamera.CurrentCamera.UpDirection);
            Vector3D lookDirection = mCamera.CurrentCamera.LookDirection;
            Vector3D upDirection = mCamera.CurrentCamera.UpDirection;
            mWidthDirection = Vector3D.CrossProduct(upDirection, lookDirection);

            // Text is repositioned when the view direction turns more than 30° (π/6) from the last
            // text update. On the first change the stored direction is zero, so the dot product is
            // 0, acos gives π/2, and the text is updated.
            double x = Vector3D.DotProduct(mLastTextUpdateDirection, lookDirection);
            if (mLastTextUpdateDirection.Length == 0.0)
            {
                mLastTextUpdateDirection = lookDirection;
            }
            double percent = Math.Acos(x);
            mLight1.Direction = mCamera.CurrentCamera.LookDirection;

            if (percent > Math.PI / 6)
            {
                update = true;
                mLastTextUpdateDirection = lookDirection;
                if (ActiveGraphicFilter.ShowAxes)
                {
                    mCoordinateAxes.UpdateText(mCamera);
                }
            }

            UpdateAllText(update);
            // The DirectX camera is updated without forcing, and the line updater is refreshed so
            // that line visuals match the new view.
            if (mDXViewportView != null && mDXViewportView.DXScene != null && mDXViewportView.DXScene.Camera != null)
            {
                mDXViewportView.DXScene.Camera.Update(false);
            }
            Ab3d.Utilities.LinesUpdater.Instance.Refresh(true);
        }

        private double CalculatePixelSize()
        {
            // Measures the zoom factor against the first attached layer, or against the coordinate
            // axes when no layer is attached, using the camera's up direction. With no reference
            // visual, or a camera that is neither perspective nor orthographic, the current
            // mPixelSize is kept.
            Visual3D referenceVisual;
            if (mLayers.Children == null || mLayers.Children.Count == 0)
            {
                referenceVisual = mCoordinateAxes;
            }
            else
            {
                referenceVisual = mLayers.Children[0];
            }
            if (referenceVisual != null && MainViewport.Camera != null && MainViewport.Camera is PerspectiveCamera)
            {
                return GraphicsMathUtils.GetCurrentZoomFactor(referenceVisual, ((PerspectiveCamera)MainViewport.Camera).UpDirection);
            }
            else if (referenceVisual != null && MainViewport.Camera != null && MainViewport.Camera is OrthographicCamera)
            {
                return GraphicsMathUtils.GetCurrentZoomFactor(referenceVisual, ((OrthographicCamera)MainViewport.Camera).UpDirection);
            }
            return mPixelSize;
        }

        public void UpdateLayers(GraphicMode viewType)
        {
            // Attaches the layer groups for the requested view and sets contour bar visibility.
            // Any non-graphic mode only clears the override cursor and returns. The method ends
            // with a render and a full text rebuild.
            switch (viewType)
            {
                case GraphicMode.Model:
                case GraphicMode.Results:
                case GraphicMode.Design:
                    break;
                default:
                    Mouse.OverrideCursor = null;
                    return;
            }

            switch (viewType)
            {
                case GraphicMode.Model:
                    mLayers.Children.Clear();
                    // The foundation layer moves between the model and design groups with the
                    // mode. It is swapped back to the model group for both Model and Results.
                    mModelLayers.FoundationLayer.SwapParents(mModelLayers, VAModelFilter.Filter,
                        "ShowFoundations", "FoundationNameFilter",
                        BaseVisual3D.VisualObjectType.MODEL_OBJECT);
                    mLayers.Children.Add(mModelLayers);
                    if (VAModelFilter.Filter.VisibleServiceCase != null)
                    {
                        mModelLayers.SetServiceCaseLayer(VAModelFilter.Filter.VisibleServiceCase);
                    }
                    BaseVisual3D.UpdateVisualMaterial(BaseVisual3D.VisualObjectType.MODEL_OBJECT);
                    mHorizontalContourBar.Visibility = Visibility.Hidden;
                    mVerticalContourBar.Visibility = Visibility.Hidden;
                    mSideContourBar.Visibility = Visibility.Hidden;
                    mCableContourBar.Visibility = Visibility.Hidden;
                    mDesignContourBar.Visibility = Visibility.Hidden;
                    break;
                case GraphicMode.Results:
                    mLayers.Children.Clear();
                    // A result note named AnalysisError forces the undisplaced model and sticky
                    // notes on. The model then stays visible with its message even when no results
                    // exist.
                    bool stickyNoteError = Management.VA.Controller.Project.Notes.Any(nt => nt.ViewType == StickeyNote.NoteView.ResultViewNote && nt.Name == "AnalysisError");
                    if (stickyNoteError)
                    {
                        VAResultFilter.Filter.ShowUnDisplaced = true;
                        VAResultFilter.Filter.StickyNotes = true;
                    }
                    mModelLayers.FoundationLayer.SwapParents(mModelLayers, VAModelFilter.Filter,
                        "ShowFoundations", "FoundationNameFilter",
                        BaseVisual3D.VisualObjectType.MODEL_OBJECT);
                    if (Management.VA.Controller.Project.Results.Count() > 0 || stickyNoteError)
                    {
                        // The chosen result case is kept if it still exists. Otherwise the first
                        // result is used, which is null when only the error note led into this
                        // branch.
                        if(VAResultFilter.Filter.VisibleResultCase!=null && Management.VA.Controller.Project.Results.Contains(VAResultFilter.Filter.VisibleResultCase))
                        {
                            mResultLayers.SetResultCaseLayer(VAResultFilter.Filter.VisibleResultCase);
                        }
                        else
                        {
                            VAResultFilter.Filter.VisibleResultCase = Management.VA.Controller.Project.Results.FirstOrDefault();
                            mResultLayers.SetResultCaseLayer(VAResultFilter.Filter.VisibleResultCase);
                        }
                        mLayers.Children.Add(mResultLayers);
                        mResultLayers.UpdateAllLegendsAndDiagrams();
                    }
                    else
                    {
                        mHorizontalContourBar.Visibility = Visibility.Hidden;
                        mVerticalContourBar.Visibility = Visibility.Hidden;
                        mSideContourBar.Visibility = Visibility.Hidden;
                        mCableContourBar.Visibility = Visibility.Hidden;
                    }
                    // The model layer's case is set from the result case even when no results
                    // exist.
                    mModelLayers.SetServiceCaseLayer(VAResultFilter.Filter.VisibleResultCase);
                    mDesignContourBar.Visibility = Visibility.Hidden;
                    BaseVisual3D.UpdateVisualMaterial(BaseVisual3D.VisualObjectType.MODEL_OBJECT);
                    if (VAResultFilter.Filter.ShowUnDisplaced &&
                        !mLayers.Children.Contains(mModelLayers))
                    {
                        mLayers.Children.Add(mModelLayers);
                    }
                    break;
                case GraphicMode.Design:
                    // In Design view, the design group is reset before it is attached. The unity
                    // legend follows the filter, and the model is overlaid only when OverlayModel
                    // is on.
                    mModelLayers.FoundationLayer.SwapParents(mDesignLayers, VADesignFilter.Filter,
                        "ShowFoundations", "FoundationNameFilter",
                        BaseVisual3D.VisualObjectType.DESIGN_OBJECT);

                    mDesignLayers.Reset();
                    mLayers.Children.Clear();
                    mLayers.Children.Add(mDesignLayers);
                    mHorizontalContourBar.Visibility = Visibility.Hidden;
                    mVerticalContourBar.Visibility = Visibility.Hidden;
                    mSideContourBar.Visibility = Visibility.Hidden;
                    mCableContourBar.Visibility = Visibility.Hidden;
                    mDesignContourBar.Visibility = (VADesignFilter.Filter.ShowUnityLegend ? Visibility.Visible : Visibility.Hidden);
                    BaseVisual3D.UpdateVisualMaterial(BaseVisual3D.VisualObjectType.MODEL_OBJECT);
                    if (VADesignFilter.Filter.OverlayModel &&
                        !mLayers.Children.Contains(mModelLayers))
                    {
                        mLayers.Children.Add(mModelLayers);
                    }
                    break;
            }
            UpdateRender(false);
            UpdateAllText(true);
        }

        public void ShowGridLines(bool bShow)
        {
            // The grid is redrawn only when switching from hidden to visible. Hiding only changes
            // visibility.
            if (bShow)
            {
                if (mGrids.Visibility == Visibility.Hidden)
                {
                    mGrids.Visibility = Visibility.Visible;
                    mTransparentGrids.Children.Clear();
                    mGrids.DrawGrid(ref mTransparentGrids);
                }
            }
            else
            {
                mGrids.Visibility = Visibility.Hidden;
            }
        }

        private void UpdateStaticSizedObjects()
        {
            // Recomputes mPixelSize and defers the costly refresh to a 500 ms timer tick. A change
            // by more than a factor of 1.5 in either direction since the last refresh is applied
            // at once. For example, with a last size of 1.0, a new size of 1.6 refreshes now,
            // while 1.4 waits for the tick.
            mPixelSize = CalculatePixelSize();
            if (mStaticSizedObjectTimer == null)
            {
                mStaticSizedObjectTimer = new System.Windows.Forms.Timer();
                mStaticSizedObjectTimer.Tick += new EventHandler(DoStaticSizeUpdate);
                mStaticSizedObjectTimer.Enabled = true;
            }
            mStaticSizedObjectTimer.Interval = 10000000;
            mStaticSizedObjectTimer.Interval = 500;
            mStaticSizedObjectTimer.Start();
            if (mPixelSize / lastUpdateSize > 1.5 || lastUpdateSize / mPixelSize > 1.5)
            {
                DoStaticSizeUpdate(null, null);
            }
        }

        private void DoStaticSizeUpdate(object source, EventArgs e)
        {
            // Pushes mPixelSize to every fixed-size visual, redraws meshes, generated loads, axes
            // and grids at the new scale, and renders. It then stops the timer so that it stays
            // idle until rearmed. This step needs mCoordinateAxes, which OnViewLoaded creates.
            BaseVisual3D.UpdatePixelSizeTransform(mPixelSize);
            lastUpdateSize = mPixelSize;
            mDesignLayers.UpdateUngroupedVisuals();
            mModelLayers.DrawMeshedPlates();
            mModelLayers.DrawMeshedMembers();
            mModelLayers.DrawGeneratedLoads();
            mCoordinateAxes.UpdateStaticObjects(mPixelSize);
            mGrids.UpdateStaticObjects(mPixelSize);
            
            
            UpdateRender(true);
            mStaticSizedObjectTimer.Stop();
        }


        public void ZoomToVisibleExtents()
        {
            // Fits the camera to the visible model, plus result geometry in Results view, measured
            // in the view coordinates from GetViewMatrix. Perspective cameras are left alone, and
            // nothing changes if either layer group reports no visible extents.
            if (!(MainViewport.Camera is OrthographicCamera))
            {
                // only zoom with ortho
                return;
            }
            MatrixTransform3D matrix = GetViewMatrix(out Vector3D dir);

            Point3D min, max;
            if (!mModelLayers.GetVisibleExtents(matrix, VAModelFilter.Filter.Visible, out min, out max))
            {
                return;
            }
            if (BaseGraphics.mActiveGraphicView == GraphicMode.Results)
            {
                if (!mResultLayers.GetVisibleExtents(matrix, VAResultFilter.Filter.Visible, out Point3D rmin, out Point3D rmax))
                {
                    return;
                }
                min.X = Math.Min(min.X, rmin.X);
                min.Y = Math.Min(min.Y, rmin.Y);
                min.Z = Math.Min(min.Z, rmin.Z);
                max.X = Math.Max(max.X, rmax.X);
                max.Y = Math.Max(max.Y, rmax.Y);
                max.Z = Math.Max(max.Z, rmax.Z);
            }


            // Zero or negative extents become 1, so a flat or single-point view still yields a
            // camera width.
            double depth = max.Z - min.Z;
            if (depth <= 0) { depth = 1.0; }
            double width = max.X - min.X;
            if (width <= 0) { width = 1.0; }
            double height = max.Y - min.Y;
            if (height <= 0) { height = 1.0; }

            Point3D center = new Point3D((max.X + min.X) / 2.0,
                                         (max.Y + min.Y) / 2.0,
                                         (max.Z + min.Z) / 2.0);

            // The view-space centre is mapped back to world space and moved half the depth along
            // dir, toward the viewer, so the target sits on the front face of the box.
            Point3D inCenter = matrix.Inverse.Transform(center);

            inCenter.X += 0.5 * depth * dir.X;
            inCenter.Y += 0.5 * depth * dir.Y;
            inCenter.Z += 0.5 * depth * dir.Z;

            mCamera.TargetPosition = inCenter;

            // The vertical extent is converted into the width it needs at the current aspect, and
            // the larger of the two is used. For example, a 1000×500 viewport (aspect 0.5) with an
            // extent 40 wide and 30 high gives 60, so the camera width becomes 60 × 1.05 = 63.
            double aspect = MainViewport.RenderSize.Height / MainViewport.RenderSize.Width;
            height /= aspect;

            double newDepth = Math.Max(width, height);
            mCamera.CameraWidth = newDepth * mMarginFactor;
            mCamera.Offset = new Vector3D(0, 0, 0);
            UpdateRender(false);
        }

        private void ZoomToRect(Rect3D bounds)
        {
            // Does the same fit as ZoomToVisibleExtents for a given world box, except that each
            // view-space extent is raised to at least 30. Even a point-sized object therefore gets
            // a camera width of at least 31.5.
            Vector3D dir;
            MatrixTransform3D matrix = GetViewMatrix(out dir);
            Rect3D inRect = matrix.TransformBounds(bounds);

            Point3D min = inRect.Location;

            Point3D max = inRect.Location;
            max.X += inRect.SizeX;
            max.Y += inRect.SizeY;
            max.Z += inRect.SizeZ;

            double depth = max.Z - min.Z;
            if (depth < 30) { depth = 30.0; }
            double width = max.X - min.X;
            if (width < 30) { width = 30.0; }
            double height = max.Y - min.Y;
            if (height < 30) { height = 30.0; }

            Point3D center = new Point3D((max.X + min.X) / 2.0,
                                         (max.Y + min.Y) / 2.0,
                                         (max.Z + min.Z) / 2.0);

            Point3D inCenter = matrix.Inverse.Transform(center);

            inCenter.X += 0.5 * depth * dir.X;
            inCenter.Y += 0.5 * depth * dir.Y;
            inCenter.Z += 0.5 * depth * dir.Z;

            mCamera.TargetPosition = inCenter;

            double aspect = MainViewport.RenderSize.Height / MainViewport.RenderSize.Width;
            height /= aspect;

            double newDepth = Math.Max(width, height);
            mCamera.CameraWidth = newDepth * mMarginFactor;
            mCamera.Offset = new Vector3D(0, 0, 0);
            UpdateRender(false);
        }

        public void ZoomToVisual(BaseVisual3D input, bool select)
        {
            // Uses the visual's own bounds, or the bounds of its visual tree when those are empty
            // or zero-sized. The data object is then selected only if asked and not already
            // selected.
            if (input.Bounds.IsEmpty || (input.Bounds.SizeX == 0 && input.Bounds.SizeY == 0 && input.Bounds.SizeZ == 0))
            {
                Rect3D bounds = VisualTreeHelper.GetDescendantBounds(input);
                ZoomToRect(bounds);
            }
            else
            {
                ZoomToRect(input.Bounds);
            }
            if (select && (!input.DataObject.IsSelected))
            {
                Management.VA.Controller.ChangeSelection(input.DataObject);
            }
        }

        public void ZoomToVisual(BaseData input)
        {
            // Meshed plates and nodes zoom to their geometric bounds, or to their result visual's
            // bounds when the visible result case holds a result with a visual for them. Other
            // data types do nothing.
            if (input is MeshedPlate)
            {
                MeshedPlate mp = (MeshedPlate)input;
                Rect3D rect3D = new Rect3D(mp.Bounds.MinimumPoint.ToMediaPoint3D(), new Size3D(mp.Bounds.Sizes().X, mp.Bounds.Sizes().Y, mp.Bounds.Sizes().Z));
                if (VAResultFilter.Filter.VisibleResultCase != null)
                {
                    PlateResult pr = VAResultFilter.Filter.VisibleResultCase.PlateResults.FirstOrDefault((PlateResult r) => r.DataObject == mp);
                    if (pr != null && pr.Visual != null)
                    {
                        rect3D = ((BaseVisual3D)pr.Visual).Bounds;
                    }
                }
                ZoomToRect(rect3D);
            }
            else if (input is MeshedNode)
            {
                MeshedNode mn = (MeshedNode)input;
                Rect3D rect3D = new Rect3D(mn.Bounds.MinimumPoint.ToMediaPoint3D(), new Size3D(mn.Bounds.Sizes().X, mn.Bounds.Sizes().Y, mn.Bounds.Sizes().Z));
                if (VAResultFilter.Filter.VisibleResultCase != null)
                {
                    NodeResult nr = VAResultFilter.Filter.VisibleResultCase.NodeResults.FirstOrDefault((NodeResult r) => r.DataObject == mn);
                    if (nr != null && nr.Visual != null)
                    {
                        rect3D = ((BaseVisual3D)nr.Visual).Bounds;
                    }
                }
                ZoomToRect(rect3D);
            }
        }

        public void ZoomToBox(Point p1_2D, Point p2_2D, double width, double height)
        {
            // Pans so that the dragged box's centre moves to the view centre, then zooms so that
            // the box fills the view. Boxes or views under 0.01 in either direction are ignored.
            Point mid2D = new Point((p1_2D.X + p2_2D.X) / 2.0, (p1_2D.Y + p2_2D.Y) / 2.0);
            Point delta = new Point(Math.Abs(p1_2D.X - p2_2D.X), Math.Abs(p1_2D.Y - p2_2D.Y));

            if (delta.X < 0.01 || width < 0.01)
                return;
            if (delta.Y < 0.01 || height < 0.01)
                return;

            if (MainViewport.Children[0] == null)
            {
                UpdateRender(false);
                return;
            }

            Vector3D vd = ((OrthographicCamera)MainViewport.Camera).LookDirection;

            Vector3D cVvX = Vector3D.CrossProduct(((OrthographicCamera)MainViewport.Camera).UpDirection, vd);

            // Pixel offsets from the view centre are converted with world units per pixel. For
            // example, a 1000-pixel view with camera width 200 gives 0.2, and a box centred at x
            // 600 moves the camera right by 100 × 0.2 = 20.
            double xTrans = mid2D.X - width / 2.0;
            double yTrans = mid2D.Y - height / 2.0;
            double unitsPerPixel = mCamera.CameraWidth / width;
            mCamera.MoveRight(xTrans * unitsPerPixel);
            mCamera.MoveDown(yTrans * unitsPerPixel);

            // The ratio that leaves the whole box visible is chosen. For example, a 1000x500 view
            // with a 100x100 box gives xratio 10 and yratio 5. Since xratio 10 is not
            // below 5, the zoom is by 5 and the box height fills the view.
            double xratio = width / delta.X;
            double yratio = height / delta.Y;
            double ratio = yratio;

            if (xratio < yratio)
            {
                ratio = xratio;
            }
            mCamera.CameraWidth = mCamera.CameraWidth / ratio;

            UpdateRender(false);
        }

        public void ZoomBy(double factor)
        {
            // A factor above 1 widens the camera and zooms out; a factor below 1 zooms in. Zero or
            // negative factors are ignored.
            if (factor > 0)
            {
                mCamera.CameraWidth = mCamera.CameraWidth * factor;
            }
        }


        public MatrixTransform3D GetViewMatrix(out Vector3D dir)
        {
            // Builds a world-to-view rotation and assumes an orthographic camera. Under WPF's
            // row-vector convention, a transformed point's X is its component along Vdown (up ×
            // dir), Y along the camera up direction held in Vright, and Z along dir, which points
            // back toward the viewer.
            dir = -((OrthographicCamera)MainViewport.Camera).LookDirection;

            Vector3D Vright = ((OrthographicCamera)MainViewport.Camera).UpDirection;
            Vector3D Vdown = Vector3D.CrossProduct(Vright, dir);
            return new MatrixTransform3D(new Matrix3D(Vdown.X, Vright.X, dir.X, 0,
                                                         Vdown.Y, Vright.Y, dir.Y, 0,
                                                         Vdown.Z, Vright.Z, dir.Z, 0,
                                                         0, 0, 0, 1));
        }

        public void ZoomByAt(double factor, Point pt)
        {
            // Zooms while keeping the world point under pt fixed. The point is unprojected before
            // and after the width change, and the target is shifted by the difference. If the
            // first matrix cannot be inverted, nothing changes. If only the second fails, the
            // width still changes.
            if (factor > 0)
            {
                Matrix3D m;
                m = new Matrix3D();
                if (mCamera.GetWorldToViewportMatrix(ref m, true) && m.HasInverse)
                {
                    Point3D p = new Point3D(pt.X, pt.Y, 0);
                    m.Invert();
                    Point3D p3 = m.Transform(p);

                    mCamera.CameraWidth = mCamera.CameraWidth * factor;
                    if (mCamera.GetWorldToViewportMatrix(ref m, true) && m.HasInverse)
                    {
                        m.Invert();
                        Vector3D move = m.Transform(p) - p3;
                        mCamera.TargetPosition = mCamera.TargetPosition - move;
                    }
                }
            }
        }

        public void Pan(double horizontalPercentage, double verticalPercentage)
        {
            // Moves by a fraction of the camera width. A positive horizontal value moves left and
            // a positive vertical value moves up; for example, 0.1 at width 200 moves 20.
            if (horizontalPercentage > 0)
            {
                mCamera.MoveLeft(mCamera.CameraWidth * horizontalPercentage);
            }
            else if (horizontalPercentage < 0)
            {
                mCamera.MoveRight(-mCamera.CameraWidth * horizontalPercentage);
            }

            if (verticalPercentage > 0)
            {
                mCamera.MoveUp(mCamera.CameraWidth * verticalPercentage);
            }
            else if (verticalPercentage < 0)
            {
                mCamera.MoveDown(-mCamera.CameraWidth * verticalPercentage);
            }
        }

        public void Rotate(double leftRightPercentage, double topBottomPercentage)
        {
            // Fractions are of a full turn: 0.25 adds 90° to the attitude (top-bottom) or to the
            // heading (left-right). Values that NotZero rejects are skipped.
            if (topBottomPercentage.NotZero())
            {
                mCamera.Attitude = mCamera.Attitude + (360 * topBottomPercentage);
            }

            if (leftRightPercentage.NotZero())
            {
                mCamera.Heading = mCamera.Heading + (360 * leftRightPercentage);
            }
        }

        public void Write(BinaryWriter stream)
        {
            // Stream layout that Read expects: a marker integer, the camera width, target X/Y/Z,
            // attitude, bank, heading, offset X/Y/Z, then the marker again. Any change here must
            // be matched in Read.
            stream.Write(20170928);
            stream.Write(mCamera.CameraWidth);
            stream.Write(mCamera.TargetPosition.X);
            stream.Write(mCamera.TargetPosition.Y);
            stream.Write(mCamera.TargetPosition.Z);
            stream.Write(mCamera.Attitude);
            stream.Write(mCamera.Bank);
            stream.Write(mCamera.Heading);
            stream.Write(mCamera.Offset.X);
            stream.Write(mCamera.Offset.Y);
            stream.Write(mCamera.Offset.Z);
            stream.Write(20170928);
        }

        public void Read(BinaryReader stream)
        {
            // Restores the camera and replaces out-of-range values, where D is the model's largest
            // dimension and badFactor is 100. A width above 100·D becomes 2·D. A target coordinate
            // beyond ±100·D moves the target to the model centre. An offset component beyond that
            // bound resets the offset to zero. When D is 0, every value is used as read. For
            // example, D = 50 and a saved width of 6000 gives a width of 100.
            int version = ReadFile.CheckVersion(stream, "UIGraphics", 20170928);
            double dtmp = stream.ReadDouble();

            // do some quick and dirty checks
            Core.Geometry.Point3D p = Management.VA.Controller.Project.Model.Size;
            double maxDim = Math.Max(p.X, Math.Max(p.Y, p.Z));
            if ((dtmp > maxDim * badFactor) && (maxDim > 0))
            {
                mCamera.CameraWidth = maxDim * 2;
            }
            else
            {
                mCamera.CameraWidth = dtmp;
            }

            double atmp = stream.ReadDouble();
            double btmp = stream.ReadDouble();
            double ctmp = stream.ReadDouble();
            if ((atmp > maxDim * badFactor || btmp > maxDim * badFactor || ctmp > maxDim * badFactor ||
                atmp < -maxDim * badFactor || btmp < -maxDim * badFactor || ctmp < -maxDim * badFactor) &&
                maxDim > 0)
            {
                Core.Geometry.Point3D maxp = Management.VA.Controller.Project.Model.MaximumCoordinates;
                Core.Geometry.Point3D minp = Management.VA.Controller.Project.Model.MinimumCoordinates;
                mCamera.TargetPosition = new Point3D((maxp.X + minp.X) / 2, (maxp.Y + minp.Y) / 2, (maxp.Z + minp.Z) / 2);
            }
            else
            {
                mCamera.TargetPosition = new Point3D(atmp, btmp, ctmp);
            }
            mCamera.Attitude = stream.ReadDouble();
            mCamera.Bank = stream.ReadDouble();
            mCamera.Heading = stream.ReadDouble();

            atmp = stream.ReadDouble();
            btmp = stream.ReadDouble();
            ctmp = stream.ReadDouble();
            if ((Math.Abs(atmp) > maxDim * badFactor || Math.Abs(btmp) > maxDim * badFactor ||
                Math.Abs(ctmp) > maxDim * badFactor) && (maxDim > 0))
            {
                mCamera.Offset = new Vector3D(0, 0, 0);
            }
            else
            {
                mCamera.Offset = new Vector3D(atmp, btmp, ctmp);
            }

            // Streams below each version threshold carry extra doubles, up to three for the
            // oldest, which are read and discarded to stay aligned. Newer streams end with the
            // marker that DoubleCheckVersion checks.
            if (version < 20170922)
            {
                stream.ReadDouble();
                stream.ReadDouble();
            }
            if (version < 20170928)
            {
                stream.ReadDouble();
            }

            if (version >= 20151112)
            {
                ReadFile.DoubleCheckVersion(stream, version);
            }
            // Zeroing the last width makes the next camera change count as a 100% change, so
            // fixed-size objects refresh.
            mLastCameraWidth = 0.0;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The line updater is reset on every move. Notes are refreshed only while no mouse
            // button and no Ctrl key is down.
            LinesUpdater.Instance.Reset();

            if (e.LeftButton == MouseButtonState.Released && e.RightButton == MouseButtonState.Released && e.MiddleButton == MouseButtonState.Released && !Keyboard.IsKeyDown(Key.RightCtrl) && !Keyboard.IsKeyDown(Key.LeftCtrl) )
            {
                mNotesDrawingCanvas.UpdateText(ActiveViewType);
            }
        }


        public void SelectWhatsInsideBox(Point startPoint, Point endPoint)
        {
            // isReverse records a right-to-left drag and is passed to the active layer group. The
            // rectangle is built from the two corners in either order. Nothing is selected when
            // the world-to-view transform is unavailable or the rectangle has no area; the layer
            // lookup runs before the area check. Modes other than Model and Results use the design
            // layers.
            bool isReverse = startPoint.X > endPoint.X;

            Viewport3DVisual vp = VisualTreeHelper.GetParent(MainViewport.Children[0]) as Viewport3DVisual;

            bool hasTransform;
            Matrix3D worldToView = GraphicsMathUtils.TryWorldToViewportTransform(vp, out hasTransform);

            if (!hasTransform)
            {
                return;
            }

            List<BaseData> inObjs;

            Rect drawRect = new Rect(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y), Math.Abs(startPoint.X - endPoint.X), Math.Abs(startPoint.Y - endPoint.Y));

            if (ActiveViewType == GraphicMode.Model)
            {
                mModelLayers.GetInsideObjects(worldToView, isReverse, drawRect, out inObjs);
            }
            else if (ActiveViewType == GraphicMode.Results)
            {
                mResultLayers.GetInsideObjects(worldToView, isReverse, drawRect, out inObjs);
            }
            else
            {
                mDesignLayers.GetInsideObjects(worldToView, isReverse, drawRect, out inObjs);
            }
            if (drawRect.Width <= 0 || drawRect.Height <= 0)
            {
                return;
            }
            Management.VA.Controller.ChangeSelection(inObjs);
        }

        public void SelectWhatsInsideCircle(Point center, double radius)
        {
            // Selects what the active layer group reports inside the circle. Unlike the box
            // version, an empty result leaves the selection unchanged.
            if (radius <= 0)
            {
                return;
            }

            Viewport3DVisual mainvp = VisualTreeHelper.GetParent(MainViewport.Children[0]) as Viewport3DVisual;

            bool hasTransform;
            Matrix3D worldToView = GraphicsMathUtils.TryWorldToViewportTransform(mainvp, out hasTransform);
            if (!hasTransform)
            {
                return;
            }
            List<BaseData> inObjs;
            if (ActiveViewType == GraphicMode.Model)
            {
                mModelLayers.GetInsideObjects(worldToView, center, radius, out inObjs);
            }
            else if (ActiveViewType == GraphicMode.Results)
            {
                mResultLayers.GetInsideObjects(worldToView, center, radius, out inObjs);
            }
            else
            {
                mDesignLayers.GetInsideObjects(worldToView, center, radius, out inObjs);
            }

            if (inObjs.Count > 0)
            {
                Management.VA.Controller.ChangeSelection(inObjs);
            }
        }


        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes move the text and notes, and also the watermark, which is placed
            // relative to the viewport width.
            mNotesDrawingCanvas.UpdateText(ActiveViewType);
            UpdateAllText(true);
            UpdateWatermark();
        }

        public ViewCube ViewCube
        {
            get { return mViewCube; }
        }

        public Viewport3D CubeViewport
        {
            get { return mViewCubeViewport; }
        }

        //
        // sketch stuff
        //
        public void ShowCutPlaneBox(Core.Geometry.IOrientedBox b)
        {
            // The cut plane layer is added once and stays attached until HideCutPlaneBox removes
            // it.
            if (!mLayers.Children.Contains(mCutPlaneViewLayer))
            {
                mLayers.Children.Add(mCutPlaneViewLayer);
            }
            mCutPlaneViewLayer.ShowBox(b);
            UpdateRender(false);
        }

        public void HideCutPlaneBox()
        {
            if (mLayers.Children.Contains(mCutPlaneViewLayer))
            {
                mLayers.Children.Remove(mCutPlaneViewLayer);
            }
            UpdateRender(false);
        }

        public void EnableResultLayers()
        {
            // Layers are rebuilt only in Results view and only when nothing is attached, by
            // re-adding the model and result groups. The text and notes canvases are shown in
            // every mode.
            if (BaseGraphics.mActiveGraphicView == GraphicMode.Results && mLayers.Children.Count == 0)
            {
                mLayers.Children.Add(mModelLayers);
                mLayers.Children.Add(mResultLayers);

                if (VAResultFilter.Filter.VisibleResultCase != null)
                {
                    mResultLayers.SetResultCaseLayer(VAResultFilter.Filter.VisibleResultCase);
                }
            }
            mTextDrawingCanvas.Visibility = Visibility.Visible;
            mNotesDrawingCanvas.Visibility = Visibility.Visible;
        }

        public void DisableResultLayers()
        {
            // All layers are detached only in Results view. The text canvas is hidden in every
            // mode, and the notes canvas is left as it is.
            if (BaseGraphics.mActiveGraphicView == GraphicMode.Results)
            {
                mLayers.Children.Clear();
            }
            mTextDrawingCanvas.Visibility = Visibility.Hidden;
        }

        public bool DraggingTitle { get { return titleBlockMouseIsDown; } }

        private void OnTitleBlockMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging the title captures the mouse and switches the model draw mode to
            // DRAW_NOTHING for the duration of the drag. Mouse up restores the saved mode.
            titleBlockMouseIsDown = true;
            titleBlockMouseStart = e.GetPosition(this);
            titleBlockStartThickness = mTitleBlock.Margin;
            mTitleBlock.CaptureMouse();
            savedDrawMode = VAModelFilter.Filter.DrawMode;
            VAModelFilter.Filter.DrawMode = DrawMode.DRAW_NOTHING;
        }

        private void OnTitleBLockMouseUp(object sender, MouseButtonEventArgs e)
        {
            titleBlockMouseIsDown = false;
            mTitleBlock.ReleaseMouseCapture();
            VAModelFilter.Filter.DrawMode = savedDrawMode;
        }

        private void OnTitleBlockMouseMove(object sender, MouseEventArgs e)
        {
            if (titleBlockMouseIsDown)
            {
                Point p2 = e.GetPosition(this);
                double x = p2.X - titleBlockMouseStart.X;
                double y = p2.Y - titleBlockMouseStart.Y;

                // All four margin sides shift by the same offset, so the block moves without
                // changing size.
                mTitleBlock.Margin = new Thickness(titleBlockStartThickness.Left + x,
                     titleBlockStartThickness.Top + y, titleBlockStartThickness.Right + x,
                     titleBlockStartThickness.Bottom + y);
            }
        }

        public void AnimateResultLayers(AnimationData data)
        {
            // Works only in Results view. It renders the result view into bitmap frames and then
            // plays them. For each frame, a filter value is set, the dispatcher processes pending
            // work, and this control is rendered into a RenderTargetBitmap. Cancelling the
            // progress dialog stops early, and any exception stops the animation and shows a
            // warning.
            if (BaseGraphics.mActiveGraphicView == GraphicMode.Results)
            {
                UIProgress progressBar = new UIProgress("Animate Results");
                mViewCube.Visibility = Visibility.Visible;
                mAnimator.Stop(false);
                Point size = this.PointToScreen(new Point(this.ActualWidth, this.ActualHeight));
                double speed = data.AnimationSpeed;
                try
                {
                    if (VAResultFilter.Filter.VisibleResultCase is TimeHistoryResultCase)
                    {
                        // For time history, all time-history cases with the same parent as the
                        // shown case are collected, sorted by time and given one shared
                        // amplification factor. The shown case is restored afterwards.
                        List<TimeHistoryResultCase> cases = new List<TimeHistoryResultCase>();
                        foreach (ResultCase rvr in Management.VA.Controller.Project.Results)
                        {
                            if (rvr.Parent == VAResultFilter.Filter.VisibleResultCase.Parent &&
                                rvr is TimeHistoryResultCase)
                            {
                                cases.Add((TimeHistoryResultCase)rvr);
                            }
                        }
                        cases.Sort(delegate (TimeHistoryResultCase c1, TimeHistoryResultCase c2) { return c1.Time.CompareTo(c2.Time); });
                        ResultCase temp = VAResultFilter.Filter.VisibleResultCase;
                        double amp = ResultLayers.GroupAmplificationFactor(cases);
                        int currentCase = 0;
                        foreach (TimeHistoryResultCase thrc in cases)
                        {
                            currentCase++;
                            if (!progressBar.IsActive)
                            {
                                mAnimator.Stop(false);
                                break;
                            }
                            Update(progressBar, currentCase, (double)cases.Count);
                            VAResultFilter.Filter.VisibleResultCase = thrc;
                            mResultLayers.OverrideDisplacementAmplification(amp);
                            DoEvents();
                            var frame = new RenderTargetBitmap((int)size.X, (int)size.Y, 96, 96, PixelFormats.Default);
                            frame.Render(this);
                            mAnimator.AddFrame(frame);
                        }

                        if (data.Type == AnimationData.AnimationType.RealTime)
                        {
                            // Real-time speed is the case's time step size times 1000.
                            speed = ((TimeHistoryCase)VAResultFilter.Filter.VisibleResultCase.Parent).TimeStepSize * 1000;
                        }

                        VAResultFilter.Filter.VisibleResultCase = temp;
                    }
                    else if (VAResultFilter.Filter.VisibleResultCase is ModeShapeResultCase)
                    {
                        // Mode shapes sweep the displacement factor F from −F to +F in 2N−1 frames
                        // with step F/(N−1). For example, N = 3 and F = 10 give −10, −5, 0, 5, 10.
                        double old = VAResultFilter.Filter.ModelSizeBasedDisplacementFactor;
                        double current = -VAResultFilter.Filter.ModelSizeBasedDisplacementFactor;
                        double incr = VAResultFilter.Filter.ModelSizeBasedDisplacementFactor / (data.AnimationFrameCount - 1);
                        int currentCase = 0;
                        for (int i = 0; i < (2 * data.AnimationFrameCount) - 1; i++)
                        {
                            currentCase++;
                            if (!progressBar.IsActive)
                            {
                                VAResultFilter.Filter.ModelSizeBasedDisplacementFactor = old;
                                mAnimator.Stop(false);
                                break;
                            }
                            Update(progressBar, currentCase, ((double)2 * data.AnimationFrameCount));
                            VAResultFilter.Filter.ModelSizeBasedDisplacementFactor = current;
                            DoEvents();
                            var frame = new RenderTargetBitmap((int)size.X, (int)size.Y, 96, 96, PixelFormats.Default);
                            frame.Render(this);
                            mAnimator.AddFrame(frame);
                            current += incr;
                        }
                        if (mAnimator.FrameCount > 0)
                        {
                            // Indices 2N−3 down to 1 are then passed to AddFrame, which is 3, 2, 1
                            // for N = 3.
                            for (int i = 2 * (int)data.AnimationFrameCount - 3; i > 0; i--)
                            {
                                mAnimator.AddFrame(i);
                            }
                        }

                        if (data.Type == AnimationData.AnimationType.RealTime)
                        {
                            ModeShapeResultCase t = (ModeShapeResultCase)VAResultFilter.Filter.VisibleResultCase;
                            // Real-time speed is 1000 divided by the frequency, for example 500
                            // for 2 Hz.
                            speed = 1000.0 / t.Frequency;
                        }
                    }
                    else
                    {
                        // Other cases ramp the factor from 0 to F in N frames, for example 0, 5,
                        // 10 for N = 3 and F = 10. Indices N−2 down to 1 are then passed to
                        // AddFrame.
                        double start = 0.0;
                        double old = VAResultFilter.Filter.ModelSizeBasedDisplacementFactor;
                        double incr = VAResultFilter.Filter.ModelSizeBasedDisplacementFactor / (data.AnimationFrameCount - 1);
                        int currentCase = 0;
                        for (int i = 0; i < data.AnimationFrameCount; i++)
                        {
                            currentCase++;
                            if (!progressBar.IsActive)
                            {
                                VAResultFilter.Filter.ModelSizeBasedDisplacementFactor = old;
                                mAnimator.Stop(false);
                                break;
                            }
                            Update(progressBar, currentCase, (double)data.AnimationFrameCount);
                            VAResultFilter.Filter.ModelSizeBasedDisplacementFactor = start;
                            DoEvents();
                            var frame = new RenderTargetBitmap((int)size.X, (int)size.Y, 96, 96, PixelFormats.Default);
                            frame.Render(this);
                            mAnimator.AddFrame(frame);
                            start += incr;
                        }
                        if (mAnimator.FrameCount > 0)
                        {
                            for (int i = (int)data.AnimationFrameCount - 2; i > 0; i--)
                            {
                                mAnimator.AddFrame(i);
                            }
                        }
                    }
                    progressBar.Close();
                    mViewCube.Visibility = Visibility.Visible;
                    // Playback starts only if at least one frame was captured. Making the canvas
                    // visible is also what makes Animating report true.
                    if (mAnimator.FrameCount > 0)
                    {
                        AnimationScreenCanvas.Visibility = Visibility.Visible;
                        mAnimator.SetSpeed(speed);
                        mAnimator.Play(AnimationCancelled);
                    }
                    else
                    {
                        StopAnimating(false);
                    }
                }
                catch (Exception)
                {
                    StopAnimating(false);
                    progressBar.Close();
                    MessageBox.Show("Unable to construct the animation for your system. Please try fewer frames or other settings.", Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        public void Update(UIProgress dlg, int current, double total)
        {
            // Reports progress as a fraction and a message; for example, 3 of 10 gives 0.3 and
            // "Creating animation 3 of 10.".
            dlg.Update((double)current / total);
            dlg.Update(String.Format("Creating animation {0} of {1}.", current, total));
        }

        public static void DoEvents()
        {
            // Blocks until the dispatcher has run the queued work above Background priority, such
            // as layout and rendering, so that a captured frame shows the latest filter change.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        public bool Animating
        {
            // The animation state is the canvas visibility, which StopAnimating and
            // AnimationCancelled set to hidden.
            get { return AnimationScreenCanvas.Visibility == Visibility.Visible; }
        }

        public override TextCanvas TextDrawingCanvas
        {
            get { return mTextDrawingCanvas; }
        }

        public override DXViewportView DXViewportView
        {
            get { return mDXViewportView; }
        }

        public void StopAnimating(bool saveImages = false)
        {
            // Hides the canvas, stops the animator (optionally saving the images) and forces a
            // garbage collection.
            AnimationScreenCanvas.Visibility = Visibility.Hidden;
            mAnimator.Stop(saveImages);
            GC.Collect();
        }

        public void AnimationCancelled()
        {
            AnimationScreenCanvas.Visibility = Visibility.Hidden;
            GC.Collect();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // While animating, a click outside the control's bounds stops the animation. Otherwise
            // the click is passed to the base class.
            if (Animating)
            {
                Point p = e.GetPosition(this);
                if (p.X < 0 || p.Y < 0 || p.X > ActualWidth || p.Y > ActualHeight)
                {
                    StopAnimating(false);
                }
            }
            else
            {
                base.OnPreviewMouseLeftButtonDown(e);
            }
        }

        public void PopupNewAbsolute3DStickey(object sender, RoutedEventArgs e)
        {
            PopupStickey(sender, e, NoteType.Absolute3D);
        }

        public void PopupNewAbsolute2DStickey(object sender, RoutedEventArgs e)
        {
            PopupStickey(sender, e, NoteType.Absolute2D);
        }

        public void PopupNewConnected3DStickey(object sender, RoutedEventArgs e)
        {
                PopupStickey(sender, e, NoteType.Relative3D);
        }

        public void PopupNewConnected2DStickey(object sender, RoutedEventArgs e)
        {
            PopupStickey(sender, e, NoteType.Relative2D);
        }
        
        public void PopupStickey(object sender, RoutedEventArgs e, NoteType type)
        {
            // Opens an editable text box at the context menu location. The note is created when
            // the popup closes with text. With StaysOpen false, a click outside closes the popup,
            // and Escape clears the text first so that no note is created.
            TextBox t = new TextBox();
            Popup msgPopup = new Popup();
            msgPopup.Placement = PlacementMode.Relative;
            msgPopup.PlacementTarget = this.mNotesDrawingCanvas;
            // Capturing the mouse during a press lets the popup be moved. While the left button is
            // held, the popup follows the context menu location.
            msgPopup.PreviewMouseLeftButtonDown += (send, args) =>
            {
                msgPopup.CaptureMouse();
                args.Handled = true;
            };
            msgPopup.PreviewMouseLeftButtonUp += (send, args) =>
            {
                msgPopup.ReleaseMouseCapture();
                args.Handled = true;
                t.Focus();
            };
            msgPopup.MouseMove += (send, args) =>
            {
                if (args.LeftButton == MouseButtonState.Pressed)
                {
                    Point ctl = TabbedWindowFrame.ContextMenuLocation;
                    msgPopup.HorizontalOffset = ctl.X;
                    msgPopup.VerticalOffset = ctl.Y;
                    args.Handled = true;
                    t.Focus();
                }
            };

            msgPopup.KeyUp += (send, args) =>
            {
                if (args.Key == Key.Escape)
                {
                    t.Text = "";
                    msgPopup.IsOpen = false;
                    args.Handled = true;
                }
            };

            msgPopup.Closed += (send, args) =>
            {
                if (t.Text.Count() > 0)
                {
                    Point ctl = new Point(msgPopup.HorizontalOffset, msgPopup.VerticalOffset);
                    StructureObject connectedTo = null;
                    // A relative note attaches to the first selected model object that has an
                    // annotation point. Without one, it becomes the matching absolute type.
                    if (type == NoteType.Relative2D || type == NoteType.Relative3D)
                    {
                        connectedTo = Management.VA.Controller.Project.SelectedModelObjects().FirstOrDefault(ob => ob.AnnotationPoint != null);
                        if (connectedTo == null)
                        {
                            if (type == NoteType.Relative2D)
                                type = NoteType.Absolute2D;
                            else if (type == NoteType.Relative3D)
                                type = NoteType.Absolute3D;
                        }
                    }
                    // The name starts at SN plus the note count plus 1 and counts up until it is
                    // unused. For example, with SN1 and SN3 existing, SN3 is taken, so SN4 is
                    // used. The note is added only if NotesCanvas.SetNoteLocation accepts the
                    // position.
                    int cnt = Management.VA.Controller.Project.Notes.Count() + 1;
                    string name = "SN" + cnt.ToString();
                    while (Management.VA.Controller.Project.Notes.Any(snt => snt.Name == name))
                    {
                        cnt++;
                        name = "SN" + cnt.ToString();
                    }
                    // stickyDictionary throws for any view other than Model, Results and Design.
                    StickeyNote sn = new StickeyNote(name, t.Text, new IXRARIX.Core.Geometry.Point3D(), connectedTo, type, stickyDictionary[ActiveViewType]);
                    if (NotesCanvas.SetNoteLocation(sn, ctl))
                    {
                        Management.VA.Controller.AddNote(sn);
                    }
                }
            };

            t.AcceptsReturn = true;
            t.BorderBrush = Brushes.Black;
            t.BorderThickness = new Thickness(2.0);
            // The prompt text is selected in advance so that typing replaces it.
            t.Text = "Enter text here...\n";
            t.SelectAll();
            msgPopup.Child = t;
            msgPopup.IsEnabled = true;
            msgPopup.StaysOpen = false;
            msgPopup.IsOpen = true;
            Point ctlp = TabbedWindowFrame.ContextMenuLocation;
            msgPopup.HorizontalOffset = ctlp.X-t.ActualWidth/2; 
            msgPopup.VerticalOffset = ctlp.Y-t.ActualHeight/2;
            t.Focus();
        }

        public StickeyNote NoteHit(Point pt)
        {
            // Returns the note under the screen point, as found by the notes canvas.
            return mNotesDrawingCanvas.HitTest(pt);
        }

        public void UpdateNotes()
        {
            mNotesDrawingCanvas.UpdateText(ActiveViewType);
        }

        void RangeSliderChanged(object sender, LinearGradientBrushChangedEventArgs e)
        {
            // Shared by all contour bars, since a slider move only needs a re-render.
            UpdateRender(false);
        }

        protected override void OnPreferencesChanged(EventArgs args)
        {
            base.OnPreferencesChanged(args);
            // The background is hidden first and the tiled image is shown only when the preference
            // names an existing file. A removed file therefore leaves no old background behind.
            this.BackgroundCanvas.Visibility = Visibility.Hidden;

            if (VAPreferences.BackgroundPaper != null && File.Exists(VAPreferences.BackgroundPaper.ValueText))
            {

                BitmapImage logo = new BitmapImage();
                logo.BeginInit();
                logo.UriSource = new Uri(VAPreferences.BackgroundPaper.ValueText);
                logo.EndInit();

                ImageBrush my = new ImageBrush(logo);
                my.TileMode = TileMode.Tile;
                my.Stretch = Stretch.None;
                this.BackgroundCanvas.Background = my;
                this.BackgroundCanvas.Visibility = Visibility.Visible;
            }
        }

        void MDXViewportView_SceneRendered(object sender, EventArgs e)
        {
        }
        #endregion


        TextBox mNoteTextbox = null;
        Popup mNotePopup = null;

        public void PopupNote(Point p, string note)
        {
            // Builds a closed popup for a note at p, relative to the notes canvas.
            // SetNotePopupText opens it.
            mNoteTextbox = new TextBox();
            mNoteTextbox.Foreground = new SolidColorBrush(Colors.Black);
            mNoteTextbox.BorderThickness = new Thickness(0);
            mNoteTextbox.Text = note;

            mNotePopup = new Popup();
            mNotePopup.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
            mNotePopup.PlacementTarget = this.mNotesDrawingCanvas;
            mNotePopup.Child = mNoteTextbox;
            mNotePopup.IsEnabled = true;
            mNotePopup.StaysOpen = true;
            mNotePopup.IsOpen = false;
            mNotePopup.HorizontalOffset = p.X;
            mNotePopup.VerticalOffset = p.Y;
            mNotePopup.Visibility = Visibility.Visible;
        }

        public void CloseNotePopup()
        {
            // Does nothing until PopupNote has created the popup.
            if (mNotePopup != null)
            {
                mNotePopup.IsOpen = false;
            }
        }

        public void SetNotePopupText(string s, Point? p = null)
        {
            // Opens and fills the popup only when sketch labels are on and PopupNote has created
            // the text box. When p is given, it also moves the popup.
            if (VAModelFilter.Filter.SketchLabels && mNoteTextbox != null)
            {
                mNotePopup.IsOpen = true;
                mNoteTextbox.Text = s;
                if (p != null)
                {
                    mNotePopup.HorizontalOffset = ((Point)p).X;
                    mNotePopup.VerticalOffset = ((Point)p).Y;
                }
            }
        }
    }
}
