using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Visuals;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// Base of every visual of a model, result or design object. A visual keeps two representations of its object:
    /// the line view (lineView*) and the picture view (pictureView*), each a Model3DGroup placed by its
    /// VisualTransform; the one the view's quality asks for is shown. Geometry drawn in pixels is scaled by the
    /// current world size of a pixel. Derived visuals build their geometry in RefreshGeometry, place it in
    /// SetTransformation and colour it through Preferences and DrawingBrush.
    /// </summary>
    public abstract partial class BaseVisual3D : ModelVisual3D
    {
        #region Nested types

        /// <summary>Which filter and view a visual belongs to.</summary>
        public enum VisualObjectType
        {
            NONE,
            MODEL_OBJECT,
            RESULT_OBJECT,
            DESIGN_OBJECT
        }

        /// <summary>Which of its materials a visual now shows.</summary>
        public enum CurrentMaterialState
        {
            NormalMaterial,
            SelectedMaterial,
            HighlightedMaterial
        }

        /// <summary>What changed, so that SetTransformation redoes only what is needed.</summary>
        public enum ETGraphicChangeType
        {
            Everything,
            Position,
            Orientation,
            Scaling,
            Geometry,
            Shape,
            ModelShape,
            Selection,
            Transform,
            View,
            Quality,
            Edge,
            UpdatePlane,
            DrawingQualityChanged,
            VisualObjectTypeChanged
        }

        /// <summary>
        /// Drawing preferences shared by the visuals of one kind: a size in pixels, the brush of the solid
        /// (NormalBrush), of the lines (LineBrush), of the material colour mode (MaterialBrush), and an opacity.
        /// </summary>
        public class PreferenceData
        {
            public PreferenceData(double pixelSize, SolidColorBrush normalBrush, SolidColorBrush lineBrush)
                : this(pixelSize, normalBrush, lineBrush, 1.0, null, 1.0)
            {
            }

            public PreferenceData(double pixelSize, SolidColorBrush normalBrush, SolidColorBrush lineBrush, double opacity)
                : this(pixelSize, normalBrush, lineBrush, opacity, null, 1.0)
            {
            }

            /// <param name="pixelSize">Size of the symbol or line in pixels.</param>
            /// <param name="normalBrush">Brush of the solid.</param>
            /// <param name="lineBrush">Brush of the lines.</param>
            /// <param name="opacity">Opacity of the solid (0..1).</param>
            /// <param name="materialBrush">Brush used when objects are coloured by material (null = NormalBrush).</param>
            /// <param name="materialOpacity">Opacity of the material brush.</param>
            public PreferenceData(double pixelSize, SolidColorBrush normalBrush, SolidColorBrush lineBrush, double opacity, SolidColorBrush materialBrush, double materialOpacity)
            {
                PixelSize = pixelSize;
                NormalBrush = normalBrush;
                LineBrush = lineBrush;
                Opacity = opacity;
                MaterialBrush = materialBrush;
                MaterialOpacity = materialOpacity;
            }

            /// <summary>
            /// Preferences with their own brushes for selected and highlighted objects (opacity 1, no material brush).
            /// </summary>
            public PreferenceData(double pixelSize, SolidColorBrush normalBrush, SolidColorBrush lineBrush, SolidColorBrush selectionBrush, SolidColorBrush highlightBrush)
                : this(pixelSize, normalBrush, lineBrush, 1.0, null, 1.0)
            {
                SelectionBrush = selectionBrush;
                HighlightBrush = highlightBrush;
            }

            public double PixelSize { get; set; }
            public SolidColorBrush NormalBrush { get; set; }
            /// <summary>Brush of selected objects (null = the views' selection colour).</summary>
            public SolidColorBrush SelectionBrush { get; set; }
            /// <summary>Brush of highlighted objects (null = the views' highlight colour).</summary>
            public SolidColorBrush HighlightBrush { get; set; }
            public SolidColorBrush LineBrush { get; set; }
            public SolidColorBrush MaterialBrush { get; set; }
            public double Opacity { get; set; }
            public double MaterialOpacity { get; set; }
        }

        /// <summary>A point the cursor snaps to, drawn as a small marker.</summary>
        public class SnapPoint : ModelVisual3D
        {
            private readonly VisualTransform mTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);

            public SnapPoint(Point3D point, Material material)
            {
                Point = point;
                mTransform.UpdatePosition(point.X, point.Y, point.Z);
                Content = new GeometryModel3D(SnapMarker, material);
                Transform = mTransform.Transform;
            }

            /// <summary>Where the point is.</summary>
            public Point3D Point { get; }
        }

        #endregion

        #region Static state

        private static readonly List<WeakReference<BaseVisual3D>> mAllVisuals = new List<WeakReference<BaseVisual3D>>();
        private static readonly HashSet<Type> mInitializedClasses = new HashSet<Type>();
        private static MeshGeometry3D mSnapMarker;

        /// <summary>Colour of selected objects.</summary>
        protected static Color selectedMaterialColor = Colors.Red;
        /// <summary>Colour of the object under the cursor.</summary>
        protected static Color highlightedColor = Colors.Orange;
        /// <summary>Colour of adorners (snap points, handles).</summary>
        protected static Color adornerColor = Colors.Blue;
        /// <summary>Size of adorners in pixels.</summary>
        protected static double AdornerPixelSize = 6;
        /// <summary>Length of a load arrow in pixels.</summary>
        protected static double loadArrowPixelLength = 40;
        /// <summary>Thickness of a load arrow in pixels.</summary>
        protected static double loadArrowPixelLineThickness = 2;
        /// <summary>Most arrows drawn along one distributed load.</summary>
        protected static int maximumLoadArrowCount = 10;
        /// <summary>Smallest arrow length, as a share of the full length, so that small loads stay visible.</summary>
        protected static double smallestArrowLengthScale = 0.2;
        /// <summary>Distance (world units at pixel size 1) connection symbols are shifted off a framing member's end.</summary>
        public static double FramingCxnShiftFactor = 10;
        /// <summary>A scale that leaves geometry unchanged (a shared placeholder in transform groups).</summary>
        protected static readonly ScaleTransform3D IdentityScaleTransform = (ScaleTransform3D)new ScaleTransform3D(1, 1, 1).GetAsFrozen();
        /// <summary>Brush of failed design checks.</summary>
        protected static Brush errorBrush = Brushes.Red;
        /// <summary>Brush of design objects in no design group.</summary>
        protected static Brush ungroupedBrush = Brushes.Gray;
        /// <summary>Unit load line along Z (0..1) and load arrows (in pixels, pointing to the origin), shared.</summary>
        protected static MeshGeometry3D LoadUnitLine, PosLoadArrow, NegLoadArrow, UpPosLoadArrow;
        /// <summary>Unit line along Z (0..1), one unit thick, shared; its transform sizes it in pixels (result lines).</summary>
        protected static MeshGeometry3D UnitLine;

        /// <summary>The visual now under the cursor (null when none).</summary>
        public static BaseVisual3D HighlightedVisual { get; set; }

        /// <summary>Height of a label in world units.</summary>
        protected static double TextHeight => TextCanvas.FontSize * BaseGraphics.PixelSize;

        private static MeshGeometry3D SnapMarker => mSnapMarker ?? (mSnapMarker = Box(new Point3D(), new Size3D(1, 1, 1), 1));

        #endregion

        #region Fields

        /// <summary>The object shown.</summary>
        protected BaseData dataObject;
        /// <summary>The layer the visual is shown in.</summary>
        protected GraphicObjectLayer myLayer;
        /// <summary>The two representations.</summary>
        protected Model3DGroup lineViewVisuals = new Model3DGroup();
        protected Model3DGroup pictureViewVisuals = new Model3DGroup();
        /// <summary>Parts of the representations that derived visuals keep at hand.</summary>
        protected GeometryModel3D lineViewLines, lineViewPlane, pictureViewObject, pictureViewLines;
        /// <summary>Placing transforms of the two representations.</summary>
        protected VisualTransform lineViewTransform, pictureViewTransform;
        /// <summary>Further transforms kept in step with selection.</summary>
        protected List<VisualTransform> additionalVisualTransforms = new List<VisualTransform>();
        /// <summary>Outline lines drawn over the solid.</summary>
        protected MultiLineVisual3D mWireFrame;
        /// <summary>Gradient brush of a contoured result.</summary>
        protected Brush mGradientBrush;
        /// <summary>When true the material is given to back faces too.</summary>
        protected bool mAssignBackMaterial;
        /// <summary>Meshes of a line-like object (the line and its ends).</summary>
        protected MeshGeometry3D cableMesh, endMesh1, endMesh2, ModelMesh;
        /// <summary>The material now given to the geometry.</summary>
        protected Material myMaterial;
        /// <summary>Which material the geometry now has.</summary>
        protected CurrentMaterialState materialState;

        private Brush mReplacedBrush;
        private readonly List<(GeometryModel3D model, double factor, bool yOnly, double offset)> mPixelModels = new List<(GeometryModel3D, double, bool, double)>();
        private readonly List<SnapPoint> mSnapPoints = new List<SnapPoint>();

        #endregion

        //----------------------------------------------------------------------------------------
        protected BaseVisual3D(BaseData o, VisualObjectType type, GraphicObjectLayer layer)
        {
            dataObject = o;
            ObjectType = type;
            myLayer = layer;
            lock (mAllVisuals) { mAllVisuals.Add(new WeakReference<BaseVisual3D>(this)); }
        }

        #region Properties

        /// <summary>The object shown.</summary>
        public BaseData DataObject => dataObject;

        /// <summary>Which filter and view the visual belongs to.</summary>
        public VisualObjectType ObjectType { get; set; }

        /// <summary>The material of the geometry.</summary>
        public Material Material => myMaterial;

        /// <summary>True while the object is selected.</summary>
        public bool IsSelected => dataObject != null && dataObject.IsSelected;

        /// <summary>True when the visual is drawn see-through (and is not picked).</summary>
        public bool IsTransparent { get; set; }

        /// <summary>The transform of the representation now shown.</summary>
        public VisualTransform CurrentTransform => IsPictureView ? (pictureViewTransform ?? lineViewTransform) : (lineViewTransform ?? pictureViewTransform);

        private bool IsPictureView => Filter != null && Filter.PictureView;

        /// <summary>How the visual is drawn now, from its filter's view and quality and its transparency.</summary>
        protected GraphicObjectLayer.DrawingQualityType DrawingQuality
        {
            get
            {
                if (!IsPictureView)
                {
                    return IsTransparent ? GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY : GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY;
                }
                if (IsTransparent) { return GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY; }
                switch (ModelDrawingQuality)
                {
                    case GraphicQuality.Facet: return GraphicObjectLayer.DrawingQualityType.FACET_VIEW_QUALITY;
                    case GraphicQuality.High: return GraphicObjectLayer.DrawingQualityType.HIGH_QUALITY;
                    case GraphicQuality.SurfaceWithLines: return GraphicObjectLayer.DrawingQualityType.SURFACE_WITH_LINE_QUALITY;
                }
                return GraphicObjectLayer.DrawingQualityType.STANDARD_VIEW_QUALITY;
            }
        }

        /// <summary>The bounds of what is drawn.</summary>
        public Rect3D Bounds => VisualTreeHelper.GetDescendantBounds(this);

        /// <summary>The visual's child visuals.</summary>
        protected Visual3DCollection VisualChildren => Children;

        /// <summary>The snap points now shown.</summary>
        public IEnumerable<Point3D> SnapPoints => mSnapPoints.Select(s => s.Point);

        #endregion

        #region Virtual members

        /// <summary>Drawing preferences of this kind of visual.</summary>
        protected abstract PreferenceData Preferences { get; }

        /// <summary>The kind of view now active.</summary>
        public virtual GraphicMode ActiveViewType => BaseGraphics.ActiveViewType;

        /// <summary>The filter that governs this visual.</summary>
        public abstract IBaseFilter Filter { get; }

        /// <summary>True when the filter lets the object be shown.</summary>
        public virtual bool FilterVisible => true;

        /// <summary>True when the visual is to be shown now.</summary>
        public virtual bool CurrentlyVisible => FilterVisible && IsLayerVisible(myLayer);

        /// <summary>How solid the model is drawn in picture view.</summary>
        public virtual GraphicQuality ModelDrawingQuality => Filter != null ? Filter.DrawingQuality : GraphicQuality.Standard;

        /// <summary>The brush of the solid.</summary>
        protected virtual Brush DrawingBrush => DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ? Preferences.LineBrush : Preferences.NormalBrush;

        /// <summary>True when loads are drawn pointing away from their object.</summary>
        public virtual bool DrawLoadsAway => false;

        /// <summary>Factor the displacements of a deformed shape are drawn with.</summary>
        protected virtual double DisplacementAmplificationFactor => 0;

        /// <summary>True when the object has snap points.</summary>
        protected virtual bool HaveSnapPoints => false;

        /// <summary>True when a tip is shown for the object under the cursor.</summary>
        public virtual bool CanHaveFlyBy => true;

        /// <summary>Text of the tip shown when the cursor is over the object.</summary>
        public virtual string FlyOverText => dataObject?.Name ?? "";

        /// <summary>The labels of the object.</summary>
        public virtual List<GraphicText> Text => new List<GraphicText>();

        /// <summary>The centre of the drawn object (where its tip is shown).</summary>
        public virtual IPoint3D GraphicCenter
        {
            get
            {
                Rect3D b = Bounds;
                return b.IsEmpty ? null : new Core.Geometry.Point3D(b.X + b.SizeX / 2, b.Y + b.SizeY / 2, b.Z + b.SizeZ / 2);
            }
        }

        /// <summary>Sets up what all visuals of the derived class share (called once for each class).</summary>
        protected virtual void InitializeClass()
        {
            UpdateStaticObjects();
        }

        /// <summary>Builds the geometry; the base shows the representation of the current view.</summary>
        protected virtual void RefreshGeometry()
        {
            Content = IsPictureView ? pictureViewVisuals : lineViewVisuals;
            AssignMaterials();
        }

        /// <summary>Places the geometry; the base keeps the transforms in step with selection.</summary>
        protected virtual void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            bool selected = IsSelected;
            lineViewTransform?.UpdateSelection(selected);
            if (pictureViewTransform != lineViewTransform) { pictureViewTransform?.UpdateSelection(selected); }
            foreach (VisualTransform t in additionalVisualTransforms) { t.UpdateSelection(selected); }
            if (lineViewTransform != null && lineViewVisuals.Transform != lineViewTransform.Transform) { lineViewVisuals.Transform = lineViewTransform.Transform; }
            if (pictureViewTransform != null && pictureViewVisuals != lineViewVisuals && pictureViewVisuals.Transform != pictureViewTransform.Transform) { pictureViewVisuals.Transform = pictureViewTransform.Transform; }
        }

        /// <summary>Rebuilds the visual: geometry, placement, material and visibility.</summary>
        public virtual void Update()
        {
            Type type = GetType();
            if (!mInitializedClasses.Contains(type))
            {
                mInitializedClasses.Add(type);
                InitializeClass();
            }
            RefreshGeometry();
            SetTransformation(ETGraphicChangeType.Everything);
            SetMaterial(HighlightedVisual == this);
            UpdateFilterVisibility();
            if (HaveSnapPoints) { UpdateSnapPoints(); }
        }

        /// <summary>Shows the visual's selection state.</summary>
        public virtual void UpdateSelection()
        {
            SetTransformation(ETGraphicChangeType.Selection);
            SetMaterial(HighlightedVisual == this);
        }

        /// <summary>Gives the geometry the material of its state (selected, highlighted or normal).</summary>
        public virtual void SetMaterial(bool highlighted)
        {
            Brush brush;
            if (IsSelected)
            {
                brush = new SolidColorBrush(selectedMaterialColor);
                materialState = CurrentMaterialState.SelectedMaterial;
            }
            else if (highlighted)
            {
                brush = new SolidColorBrush(highlightedColor);
                materialState = CurrentMaterialState.HighlightedMaterial;
            }
            else
            {
                brush = mReplacedBrush ?? DrawingBrush ?? Brushes.Gray;
                materialState = CurrentMaterialState.NormalMaterial;
            }
            double opacity = IsTransparent ? 0.25 : (Preferences?.Opacity ?? 1.0);
            if (opacity < 1.0)
            {
                brush = brush.Clone();
                brush.Opacity = opacity;
            }
            myMaterial = new DiffuseMaterial(brush);
            AssignMaterials();
        }

        /// <summary>Gives both representations the current material.</summary>
        protected virtual void AssignMaterials()
        {
            AssignMaterial(lineViewVisuals);
            if (pictureViewVisuals != lineViewVisuals) { AssignMaterial(pictureViewVisuals); }
        }

        /// <summary>Gives a model (and the models of a group) the current material.</summary>
        protected virtual void AssignMaterial(Model3D model)
        {
            if (model is Model3DGroup group)
            {
                foreach (Model3D child in group.Children) { AssignMaterial(child); }
            }
            else if (model is GeometryModel3D gm && !gm.IsFrozen)
            {
                gm.Material = myMaterial;
                if (mAssignBackMaterial) { gm.BackMaterial = myMaterial; }
            }
        }

        /// <summary>Adds the visual to its layer when shown, or takes it out.</summary>
        public virtual void UpdateFilterVisibility()
        {
            if (CurrentlyVisible) { AddIfNotInLayer(); }
            else { RemoveFromLayers(); }
        }

        /// <summary>Recomputes the snap points.</summary>
        public virtual void UpdateSnapPoints()
        {
            CreateSnapPoints(null, 0);
        }

        /// <summary>Takes the visual out of the scene for good.</summary>
        public virtual void RemoveVisual()
        {
            RemoveFromLayers();
            if (HighlightedVisual == this) { HighlightedVisual = null; }
            lock (mAllVisuals) { mAllVisuals.RemoveAll(w => !w.TryGetTarget(out BaseVisual3D v) || v == this); }
        }

        /// <summary>Takes the visual out of the layer that shows it.</summary>
        public virtual void RemoveFromLayers()
        {
            if (VisualTreeHelper.GetParent(this) is ModelVisual3D parent)
            {
                parent.Children.Remove(this);
            }
        }

        /// <summary>How many arrows are drawn along a load of loadLength with arrows loadArrowLength long.</summary>
        public virtual int loadArrowCount(double loadLength, double loadArrowLength)
        {
            if (loadArrowLength <= 0) { return maximumLoadArrowCount; }
            return Math.Max(2, Math.Min(maximumLoadArrowCount, (int)(loadLength / loadArrowLength) + 1));
        }

        /// <summary>The point of the text canvas at which a world point is drawn.</summary>
        protected virtual Point GetTextCanvasPoint(Point3D point)
        {
            return BaseGraphics.GraphicsViewport != null ? BaseGraphics.GraphicsViewport.GetTextCanvasPoint(point) : new Point(double.NaN, double.NaN);
        }

        #endregion

        #region Layer, material and pixel helpers

        /// <summary>Adds the visual to its layer unless it is already in the scene.</summary>
        protected void AddIfNotInLayer()
        {
            if (myLayer != null && VisualTreeHelper.GetParent(this) == null)
            {
                myLayer.Children.Add(this);
            }
        }

        /// <summary>Shows nothing until the next update.</summary>
        protected void MakeInvisible()
        {
            Content = null;
        }

        /// <summary>True when the layer (and its parents) are shown.</summary>
        protected static bool IsLayerVisible(GraphicObjectLayer layer) => layer == null || layer.Visible;

        /// <summary>Draws the object with this brush in place of its normal brush (null: back to normal).</summary>
        public void ReplaceNormalBrush(Brush brush)
        {
            mReplacedBrush = brush;
            SetMaterial(HighlightedVisual == this);
        }

        /// <summary>Scales a model drawn in pixels by the world size of a pixel (times factor), now and on every zoom.</summary>
        protected void RegisterAllTransformation(GeometryModel3D model, int factor = 1)
        {
            mPixelModels.Add((model, factor, false, 0));
            ApplyPixelTransform(model, factor, false, 0, BaseGraphics.PixelSize);
        }

        /// <summary>Scales a model's Y (drawn in pixels, shifted offset pixels) by the world size of a pixel, on every zoom.</summary>
        protected void RegisterYTransformation(GeometryModel3D model, int offset)
        {
            mPixelModels.Add((model, 1, true, offset));
            ApplyPixelTransform(model, 1, true, offset, BaseGraphics.PixelSize);
        }

        /// <summary>Forgets the models registered for pixel scaling.</summary>
        protected void ClearPixelTransformations()
        {
            mPixelModels.Clear();
        }

        private static void ApplyPixelTransform(GeometryModel3D model, double factor, bool yOnly, double offset, double pixelSize)
        {
            if (model == null || model.IsFrozen) { return; }
            double s = factor * pixelSize;
            Transform3D scale = yOnly
                ? (Transform3D)new Transform3DGroup { Children = { new TranslateTransform3D(0, offset, 0), new ScaleTransform3D(1, s, 1) } }
                : new ScaleTransform3D(s, s, s);
            model.Transform = scale;
        }

        #endregion

        #region Snap points

        /// <summary>
        /// Shows snap points along the outline through points (closed when more than two): each side divided into
        /// count parts. Null points or a count of 0 only clears them.
        /// </summary>
        protected void CreateSnapPoints(List<Point3D> points, double count)
        {
            foreach (SnapPoint s in mSnapPoints) { Children.Remove(s); }
            mSnapPoints.Clear();
            if (points == null || points.Count == 0 || count <= 0) { return; }
            int parts = Math.Max(1, (int)Math.Round(count));
            int sides = points.Count > 2 ? points.Count : points.Count - 1;
            var material = new DiffuseMaterial(new SolidColorBrush(adornerColor));
            var placed = new List<Point3D>();
            if (sides == 0) { placed.Add(points[0]); }
            for (int i = 0; i < sides; i++)
            {
                Point3D a = points[i], b = points[(i + 1) % points.Count];
                for (int k = 0; k < parts; k++) { placed.Add(a + (b - a) * ((double)k / parts)); }
                if (points.Count == 2) { placed.Add(b); }
            }
            foreach (Point3D p in placed)
            {
                var snap = new SnapPoint(p, material);
                mSnapPoints.Add(snap);
                Children.Add(snap);
            }
        }

        #endregion

        #region Static updates of all visuals

        private static List<BaseVisual3D> LiveVisuals()
        {
            lock (mAllVisuals)
            {
                mAllVisuals.RemoveAll(w => !w.TryGetTarget(out _));
                return mAllVisuals.Select(w => { w.TryGetTarget(out BaseVisual3D v); return v; }).Where(v => v != null).ToList();
            }
        }

        /// <summary>Rebuilds the shared load geometry from the current sizes.</summary>
        public static void UpdateStaticObjects()
        {
            LoadUnitLine = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), loadArrowPixelLineThickness, 4);
            UnitLine = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), 1, 4);
            PosLoadArrow = Arrow(new Vector3D(0, 0, -1), loadArrowPixelLength, loadArrowPixelLineThickness, false, 4);
            NegLoadArrow = Arrow(new Vector3D(0, 0, 1), loadArrowPixelLength, loadArrowPixelLineThickness, false, 4);
            UpPosLoadArrow = Arrow(new Vector3D(0, 0, 1), loadArrowPixelLength, loadArrowPixelLineThickness, true, 4);
            // Frozen, so that load drawing tasks on other threads can share them.
            foreach (var mesh in new[] { LoadUnitLine, UnitLine, PosLoadArrow, NegLoadArrow, UpPosLoadArrow }) { mesh.Freeze(); }
            UpdateStaticBrushes();
        }

        /// <summary>Sets the shared design brushes.</summary>
        public static void UpdateStaticBrushes()
        {
            errorBrush = new SolidColorBrush(Colors.Red);
            ungroupedBrush = new SolidColorBrush(Colors.Gray);
        }

        /// <summary>Sets the world size of a pixel on every transform and model drawn in pixels.</summary>
        public static void UpdatePixelSizeTransform(double pixelSize)
        {
            VisualTransform.UpdatePixelSize(pixelSize);
            foreach (BaseVisual3D v in LiveVisuals())
            {
                foreach (var m in v.mPixelModels) { ApplyPixelTransform(m.model, m.factor, m.yOnly, m.offset, pixelSize); }
            }
        }

        /// <summary>Takes every visual out of the scene.</summary>
        public static void ClearAllVisuals()
        {
            foreach (BaseVisual3D v in LiveVisuals()) { v.RemoveFromLayers(); }
            lock (mAllVisuals) { mAllVisuals.Clear(); }
            HighlightedVisual = null;
        }

        /// <summary>Gives the visuals of one kind their material again.</summary>
        public static void UpdateVisualMaterial(VisualObjectType type)
        {
            foreach (BaseVisual3D v in LiveVisuals().Where(v => v.ObjectType == type)) { v.SetMaterial(HighlightedVisual == v); }
        }

        /// <summary>Rebuilds the visuals of one kind.</summary>
        public static void CreateVisualGeometry(VisualObjectType type)
        {
            foreach (BaseVisual3D v in LiveVisuals().Where(v => v.ObjectType == type)) { v.Update(); }
        }

        /// <summary>Adds or takes out every visual as its filter now says.</summary>
        public static void UpdateFilterVisibilities()
        {
            foreach (BaseVisual3D v in LiveVisuals()) { v.UpdateFilterVisibility(); }
        }

        #endregion
    }
}
