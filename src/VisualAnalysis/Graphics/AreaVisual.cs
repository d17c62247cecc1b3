/*
 * Draws a structural area in a WPF 3D scene as a triangulated surface with an outline, optional
 * span-direction and normal arrows, and a label and hover text. Colours, sizes and the arrow
 * meshes live in static fields shared by every instance. UpdateStaticObjects rebuilds them, either
 * lazily on first use or when the graphics preferences change. Per instance, CreateGeometry fills
 * lineViewVisuals once, and Update empties it to force a rebuild. UpdateSpanAxes and
 * UpdateNormalArrow then add or remove the prebuilt arrow groups as filters and selection change,
 * without rebuilding the mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Markup;
using System.Windows;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class AreaVisual : VABaseVisual3D
    {
        /// <summary>
        /// The static size and colour fields hold default values until UpdateStaticObjects copies
        /// the current preferences into them.
        /// </summary>
        private static int areaSize;
        private static int areaSpanSize;
        private static int areaHighlightSize;
        private static Color areaColor;
        private static Color areaSpanColor;
        private static Color areaHighlightColor;
        private static Color areaHighlightBorderColor;
        private static Color hazyColor;  //transparent color

        /// <summary>
        /// Static initializers run before the static constructor, so these preference objects start
        /// out built from the default-valued fields above. UpdateStaticObjects replaces both once
        /// real preferences are read.
        /// </summary>
        private static PreferenceData areaPreferences = new PreferenceData(areaSize, new SolidColorBrush(areaColor), new SolidColorBrush(areaColor),
                                                                            0.5, new SolidColorBrush(areaHighlightColor), 0.0);
        private static PreferenceData spanAxisPreferences = new PreferenceData(areaSpanSize, new SolidColorBrush(areaSpanColor), new SolidColorBrush(areaSpanColor),
                                                                                1.0);
        /// <summary>
        /// Public and mutable so other code can read the current highlight border settings;
        /// UpdateStaticObjects reassigns both fields on every preference change.
        /// </summary>
        public static double highlightBorderPixelSize = areaHighlightSize;
        public static Brush highlightBorderBrush = new SolidColorBrush(areaHighlightBorderColor);

        private Area mArea;
        private Point3DCollection mPointCollection;
        private Model3DGroup mSpanArrow;
        /// <summary>
        /// Shared arrow length and unit arrow meshes. UnitSpanArrow staying null is the signal that
        /// UpdateStaticObjects has not run yet.
        /// </summary>
        private static double mArrowLength;
        private static MeshGeometry3D UnitSpanArrow = null;

        private Model3DGroup mNormalArrow;
        private static MeshGeometry3D UnitNormalArrow = null;
        private static SolidColorBrush NormalBrush = null;

        /// <summary>
        /// Draws the area's outline as line segments; it is added once to this visual's Children
        /// and reused across rebuilds.
        /// </summary>
        private BaseMultiLineVisual3D mLineVisual;

        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        /// <summary>
        /// Subscribing here means every later preference change rebuilds the shared statics;
        /// visuals already drawn keep their old meshes and brushes until their geometry is rebuilt.
        /// </summary>
        static AreaVisual()
        {
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        public static void UpdateStaticObjects()
        {
            areaSize = VAGraphicSizes.AreaThickness;
            areaSpanSize = VAGraphicSizes.AreaSpanThickness;
            areaHighlightSize = VAGraphicSizes.AreaHighlightThickness;
            areaColor = VAColors.AreaColorPreference.ColorValue.ToMediaColor();
            areaSpanColor = VAColors.AreaSpanColorPreference.ColorValue.ToMediaColor();
            areaHighlightColor = VAColors.AreaHighlightColorPreference.ColorValue.ToMediaColor();
            areaHighlightBorderColor = VAColors.AreaHighlightBorderColorPreference.ColorValue.ToMediaColor();
            // Same colour as the area at alpha 75 of 255, roughly 29% opacity, used to fade
            // unselected outlines in highlight mode.
            hazyColor = Color.FromArgb(75, areaColor.R, areaColor.G, areaColor.B);

            areaPreferences = new PreferenceData(areaSize, new SolidColorBrush(areaColor), new SolidColorBrush(areaColor),
                                                 0.5, new SolidColorBrush(areaHighlightColor), 0.0);
            spanAxisPreferences = new PreferenceData(areaSpanSize, new SolidColorBrush(areaSpanColor), new SolidColorBrush(areaSpanColor),
                                                                            1.0);
            // Arrow size scales with the span line thickness. For example, a thickness of 2 gives
            // a span arrow of 16 and a normal arrow of 32.
            mArrowLength = areaSpanSize * 8;
            UnitSpanArrow = BaseVisual3D.DoubleArrow(new Vector3D(0,0,1), mArrowLength, spanAxisPreferences.PixelSize);
            // Frozen meshes and brushes are read-only, which lets every AreaVisual share one
            // instance instead of copying it.
            UnitSpanArrow.Freeze();
            UnitNormalArrow = BaseVisual3D.Arrow(new Vector3D(0, 0, 1), mArrowLength*2, spanAxisPreferences.PixelSize, false, 3);
            UnitNormalArrow.Freeze();

            NormalBrush = new SolidColorBrush(VAColors.AxisZColorPreference.ColorValue.ToMediaColor());
            NormalBrush.Freeze();


            highlightBorderPixelSize = areaHighlightSize;
            highlightBorderBrush = new SolidColorBrush(areaHighlightBorderColor);
        }

        public AreaVisual(Area a, GraphicObjectLayer myLayer)
            : base(a, VisualObjectType.MODEL_OBJECT, myLayer)
        {
            mArea = a;
            // The picture view reuses this same transform object, so setting the Centroid on
            // either field in SetTransformation affects both views.
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM | VisualTransform.ETTransformType.SELECTION_SHRINK_TRANSFORM);
            pictureViewTransform = lineViewTransform;
            mLineVisual = new BaseMultiLineVisual3D(this);
            // Lets the base class give triangles a back-face material, so the plane stays visible
            // from either side.
            mAssignBackMaterial = true;
        }

        protected override void InitializeClass()
        {
            if (UnitSpanArrow == null)
            {
                UpdateStaticObjects();
            }
        }

        /// <summary>
        /// Checking UnitSpanArrow here as well as in InitializeClass means the preferences are
        /// valid even if this getter is called first.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get
            {
                if (UnitSpanArrow == null)
                {
                    UpdateStaticObjects();
                }
                return areaPreferences;
            }
        }

        private void CreateGeometry()
        {
            // Geometry is built only when the group is empty. Update clears it, so a rebuild
            // happens only after Update; otherwise this method just refreshes arrow visibility.
            if (lineViewVisuals.Children.Count < 1)
            {
                double shrinkLength = 0;
                // 0.15 is the inset passed to DrawingMesh when area shrinking is shown; 0 draws
                // the area at full size.
                if (VAModelFilter.Filter.ShowAreaShrink)
                {
                    shrinkLength = 0.15;
                }

                BasicMesh areaMesh = mArea.DrawingMesh(shrinkLength);

                Debugging.CheckCondition(areaMesh != null && areaMesh.NodeCount > 0);
                if (areaMesh != null && areaMesh.NodeCount > 0)
                {
                    MeshGeometry3D planeGeometry = new MeshGeometry3D();

                    // Positions come from the mesh nodes and TriangleIndices from its element
                    // list. The elements must therefore be a flat list of node indices, three per
                    // triangle.
                    mPointCollection = new Point3DCollection(areaMesh.Nodes.Select(n => n.ToMediaPoint3D()));
                    planeGeometry.Positions = mPointCollection;

                    planeGeometry.TriangleIndices = new Int32Collection(areaMesh.Elements);

                    lineViewPlane = new GeometryModel3D();
                    lineViewPlane.Geometry = planeGeometry;
                    lineViewPlane.Material = Material;
                    lineViewPlane.BackMaterial = Material;

                    //draw boundary
                    ClearPixelTransformations();
                    // The outline is inset 0.02 more than the surface, 0.17 with shrink on and
                    // 0.02 without, so it sits just inside the plane's edge.
                    var shrink = mArea.OutsideBoundary.Shrink(shrinkLength + 0.02);
                    List<Point3D> shrinkCorners = new List<Point3D>();
                    foreach (var pt in shrink.CornerPoints)
                    {
                        shrinkCorners.Add(new Point3D(pt.X, pt.Y, pt.Z));
                    }
                    Point3DCollection lineViewTestPoints = new Point3DCollection();
                    // Each corner is paired with the next one, and the last wraps around to the
                    // first, giving a closed loop. For 4 corners that is segments 0-1, 1-2, 2-3
                    // and 3-0, which is 8 positions. With exactly 2 corners the loop stops after
                    // 0-1, so the single edge is not drawn twice.
                    for (int i = 0; i < shrinkCorners.Count(); i++)
                    {
                        if (shrinkCorners.Count() == 2 && i == 1)
                        {
                            break;
                        }
                        var start = shrinkCorners[i];
                        var nextIndex = i + 1;
                        if (nextIndex == shrinkCorners.Count())
                        {
                            nextIndex = 0;
                        }
                        var end = shrinkCorners[nextIndex];
                        lineViewTestPoints.Add(start);
                        lineViewTestPoints.Add(end);
                    }
                    lineViewTestPoints.Freeze();
                    mLineVisual.Positions = lineViewTestPoints;
                    mLineVisual.LineThickness = 2;
                    // Unselected areas in highlight mode get the faded colour. Otherwise the
                    // transparent line view uses alpha 200 and other qualities use the opaque area
                    // colour. AssignMaterials repeats this rule so the colour can change without a
                    // rebuild.
                    if (!mArea.IsSelected && Filter.HighLightViewMode)
                    {
                        mLineVisual.LineColor = hazyColor;
                    }
                    else
                    {
                        if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
                        {
                            mLineVisual.LineColor = Color.FromArgb(200, areaColor.R, areaColor.G, areaColor.B);
                        }
                        else
                        {
                            mLineVisual.LineColor = areaColor;
                        }
                    }
                    mLineVisual.IsVisible = true;
                    // mLineVisual survives rebuilds, so it is added to Children only once.
                    if (!Children.Contains(mLineVisual))
                    {
                        Children.Add(mLineVisual);
                    }

                    lineViewVisuals.Children.Add(lineViewPlane);
                    // pictureViewVisuals is set to this same group at the end of the method, so
                    // this transform also applies to the picture view.
                    lineViewVisuals.Transform = lineViewTransform.Transform;

                    mSpanArrow = new Model3DGroup();
                    GeometryModel3D spanArrow = new GeometryModel3D();

                    // The shared span mesh points along +Z; CreateUnitArrowTransform is given the
                    // centroid and direction to place and aim it.
                    var direction = GraphicsSpanDirection(mArea);
                    var spanDirection = new Vector3D(direction.X, direction.Y, direction.Z);
                    spanArrow.Geometry = UnitSpanArrow;
                    spanArrow.Material = new DiffuseMaterial(spanAxisPreferences.NormalBrush);
                    var location = new Point3D(mArea.Centroid.X, mArea.Centroid.Y, mArea.Centroid.Z);
                    CreateUnitArrowTransform(spanArrow, location, spanDirection);
                    mSpanArrow.Children.Add(spanArrow);

                    //set the other direction for two way span
                    var normal = new Vector3D(mArea.NormalDirection.X, mArea.NormalDirection.Y, mArea.NormalDirection.Z);
                    // A two-way span gets a second arrow at right angles to the first. The clone
                    // is given the same placement, then the group translates the centroid to the
                    // origin, rotates 90 degrees about the area normal and translates back. The
                    // result is a rotation about the centroid rather than about the world origin.
                    // The casts require CreateUnitArrowTransform to leave a Transform3DGroup on
                    // the model.
                    if (mArea.IsTwoWaySpan)
                    {
                        var spanClone = spanArrow.Clone();
                        CreateUnitArrowTransform(spanClone, location, spanDirection);
                        var moveToOrigin = new TranslateTransform3D(-mArea.Centroid.X, -mArea.Centroid.Y, -mArea.Centroid.Z);
                        ((Transform3DGroup)spanClone.Transform).Children.Add(moveToOrigin);
                        var rotate = new RotateTransform3D(new AxisAngleRotation3D(normal, 90));
                        ((Transform3DGroup)spanClone.Transform).Children.Add(rotate);
                        var backBox = new TranslateTransform3D(-moveToOrigin.OffsetX, -moveToOrigin.OffsetY, -moveToOrigin.OffsetZ);
                        ((Transform3DGroup)spanClone.Transform).Children.Add(backBox);
                        mSpanArrow.Children.Add(spanClone);
                    }

                    // The normal arrow is kept in its own group so UpdateNormalArrow can add or
                    // remove it as a unit.
                    mNormalArrow = new Model3DGroup(); //so e can update easily
                    GeometryModel3D normalArrow = new GeometryModel3D();
                    normalArrow.Geometry = UnitNormalArrow;
                    normalArrow.Material = new DiffuseMaterial(NormalBrush);
                    CreateUnitArrowTransform(normalArrow, location, normal);
                    mNormalArrow.Children.Add(normalArrow);

                }
            }
            // These run whether or not geometry was just built, so filter and selection changes
            // take effect on every call.
            UpdateSpanAxes();
            UpdateNormalArrow();

            // Both views share one visual group, so the picture view shows exactly the line view's
            // content.
            pictureViewVisuals = lineViewVisuals;
        }

        private void UpdateSpanAxes()
        {
            // In highlight view mode only the selected area shows its arrows. Otherwise the span
            // arrows follow the ShowAreaSpanAxes filter. The Contains checks stop the group being
            // added twice or removed when absent.
            bool topVisible = true;
            if (Filter.HighLightViewMode && !DataObject.IsSelected)
            {
                topVisible = false;
            }
            if (VAModelFilter.Filter.ShowAreaSpanAxes && topVisible)
            {
                if (!lineViewVisuals.Children.Contains(mSpanArrow))
                {
                    lineViewVisuals.Children.Add(mSpanArrow);
                }
            }
            else
            {
                if (!VAModelFilter.Filter.ShowAreaSpanAxes || !topVisible)
                {
                    if (lineViewVisuals.Children.Contains(mSpanArrow))
                    {
                        lineViewVisuals.Children.Remove(mSpanArrow);
                    }
                }
            }
        }

        private void UpdateNormalArrow()
        {
            // Same rule as UpdateSpanAxes, but gated by the ShowAreaNormal filter.
            bool topVisible = true;
            if (Filter.HighLightViewMode && !DataObject.IsSelected)
            {
                topVisible = false;
            }
            if (VAModelFilter.Filter.ShowAreaNormal && topVisible)
            {
                if (!lineViewVisuals.Children.Contains(mNormalArrow))
                {
                    lineViewVisuals.Children.Add(mNormalArrow);
                }
            }
            else
            {
                if (!VAModelFilter.Filter.ShowAreaNormal || !topVisible)
                {
                    if (lineViewVisuals.Children.Contains(mNormalArrow))
                    {
                        lineViewVisuals.Children.Remove(mNormalArrow);
                    }
                }
            }
        }

        /// <summary>
        /// For a two-way span with a global normal, the result is the first global axis
        /// perpendicular to that normal. For example, normal (0,0,1) gives X, because its dot
        /// product with X is zero, and normal (1,0,0) gives Y. A non-global normal uses a vector
        /// from the boundary's first two corners. One-way spans return the area's own span
        /// direction.
        /// </summary>
        public static IVector3D GraphicsSpanDirection(Area a)
        {
            if (a.IsTwoWaySpan)
            {
                var normal = a.NormalDirection;
                if (normal.IsGlobalDirection())
                {
                    //parallel to X=0 plane
                    if (normal.Dot(new IXRARIX.Core.Geometry.Vector3D(1, 0, 0)).IsZero())
                        return new IXRARIX.Core.Geometry.Vector3D(1, 0, 0);

                    //parallel to Y=0 plane
                    if (normal.Dot(new IXRARIX.Core.Geometry.Vector3D(0, 1, 0)).IsZero())
                        return new IXRARIX.Core.Geometry.Vector3D(0, 1, 0);

                    //parallel to Z=0 plane
                    return new IXRARIX.Core.Geometry.Vector3D(0, 0, 1);
                }
                else
                {
                    var start = a.OutsideBoundary.Corner(0);
                    return (new IXRARIX.Core.Geometry.Vector3D(a.OutsideBoundary.Corner(1), start, true));
                }
            }

            //one way span
            return a.OneWaySpanDirection;
        }

        public override void UpdateSelection()
        {
            // Arrow visibility depends on selection in highlight mode, so it is refreshed before
            // the base class handles the selection change.
            UpdateSpanAxes();
            UpdateNormalArrow();
            base.UpdateSelection();
        }

        protected override void RefreshGeometry()
        {
            // Geometry is built first so the snap points and the base refresh see the current
            // mesh.
            CreateGeometry();
            UpdateSnapPoints();
            base.RefreshGeometry();
        }

        public override void Update()
        {
            // Emptying the group is what lets the next CreateGeometry call rebuild the mesh,
            // outline and arrows.
            lineViewVisuals.Children.Clear();
            base.Update();
        }

        protected override void AssignMaterials()
        {
            // Recomputes the outline colour with the same rule as CreateGeometry, so a selection
            // or quality change updates the line without a rebuild.
            if (!mArea.IsSelected && Filter.HighLightViewMode)
            {
                mLineVisual.LineColor = hazyColor;//set transparent
            }
            else
            {
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
                {
                    mLineVisual.LineColor = Color.FromArgb(200, areaColor.R, areaColor.G, areaColor.B);
                }
                else
                {
                    mLineVisual.LineColor = areaColor;
                }
            }
            base.AssignMaterials();
        }

        protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
        {
            // Freezing makes the current transform read-only before the base class uses it.
            Transform.Freeze();
            // Only one field is set, but both refer to the same VisualTransform object, so the
            // centroid applies to both views.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.SURFACE_WITH_LINE_QUALITY)
            {
                pictureViewTransform.Centroid = new Vector3D(mArea.Centroid.X, mArea.Centroid.Y, mArea.Centroid.Z);
            }
            else
            {
                lineViewTransform.Centroid = new Vector3D(mArea.Centroid.X, mArea.Centroid.Y, mArea.Centroid.Z);
            }

            base.SetTransformation(type);
            // Geometry, transform and full changes go through CreateGeometry. It rebuilds only if
            // Update has emptied the group; otherwise it just refreshes the arrows. Other change
            // types skip this step.
            switch (type)
            {
                case ETGraphicChangeType.Everything:
                case ETGraphicChangeType.Geometry:
                case ETGraphicChangeType.Transform:
                    CreateGeometry();
                    break;
            }
        }

        public override List<GraphicText> Text
        {
            get
            {
                var text = new List<GraphicText>();
                string buf1, buf2;
                // Both buffers are filled by GetAreaPropertyBuffers. If both stay empty, the
                // returned list is empty and no label is drawn.
                GetAreaPropertyBuffers(out buf1, out buf2);

                if (buf1.Length > 0 || buf2.Length > 0)
                {
                    GraphicText tx = new GraphicText();
                    // The label is placed at the centroid and aligned with the same span direction
                    // as the arrow.
                    tx.Vector = GraphicsSpanDirection(mArea);
                    var location = new Point3D(mArea.Centroid.X, mArea.Centroid.Y, mArea.Centroid.Z);
                    tx.LineSpacing = 0;
                    tx.Location3D = location;
                    // The paragraph holds one line per non-empty buffer, so there is never a blank
                    // line when only one buffer has text.
                    if (buf1.Length > 0 && buf2.Length > 0)
                    {
                        tx.Paragraph = new string[2];
                        tx.Paragraph[0] = buf1;
                        tx.Paragraph[1] = buf2;
                        text.Add(tx);
                    }
                    else if (buf1.Length > 0)
                    {
                        tx.Paragraph = new string[1];
                        tx.Paragraph[0] = buf1;
                        text.Add(tx);
                    }
                    else if (buf2.Length > 0)
                    {
                        tx.Paragraph = new string[1];
                        tx.Paragraph[0] = buf2;
                        text.Add(tx);
                    }
                }
                return text;
            }
        }

        //Text at center
        void GetAreaPropertyBuffers(out String buf1, out String buf2)
        {
            // 256 is the line-length limit and line_count starts at 1. Both go to addToBuffers,
            // which decides how each piece is split between buf1 and buf2, so the order of the
            // calls below sets the order in the label.
            var lineLength = 256;
            buf1 = "";
            buf2 = "";
            int line_count = 1;

            var filter = VAModelFilter.Filter;
            var resultFilter = VAResultFilter.Filter;
            var showUnit = ETShowUnit.SHOW_UNIT;

            if (filter.ShowAreaName)
            {
                var nameText = mArea.Name;
                this.addToBuffers(ref buf1, ref buf2, lineLength, ref line_count, nameText);
            }
            if (filter.ShowAreaArea)
            {
                string area_str = "A(gross)=" + Unit.show(ETUnit.AREA_LARGE_UNIT, mArea.GrossArea, ETUnitFormat.NICE_UNIT, -1, showUnit);
                this.addToBuffers(ref buf1, ref buf2, lineLength, ref line_count, area_str);
            }

            // Material, weight and thickness come from the area's plate mesh and are shown only
            // when the area auto-meshes plates.
            if (mArea.AutoMeshPlates)
            {
                if (filter.ShowAreaMaterial)
                {
                    this.addToBuffers(ref buf1, ref buf2, lineLength, ref line_count, mArea.Mesh.Material.ShortName);
                }
                if (filter.ShowAreaWeight)
                {
                    string weight_str = "W=" + Unit.show(ETUnit.FORCE_UNIT, mArea.MeshedWeight, ETUnitFormat.NICE_UNIT, -1, showUnit);
                    this.addToBuffers(ref buf1, ref buf2, lineLength, ref line_count, weight_str);
                }
                if (filter.ShowAreaThickness)
                {
                    string thickness_str = "T=" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mArea.Mesh.Thickness, ETUnitFormat.NICE_UNIT, -1, showUnit);
                    this.addToBuffers(ref buf1, ref buf2, lineLength, ref line_count, thickness_str);
                }
            }
        }

        public override string FlyOverText
        {
            get
            {
                // Builds a multi-line hover string. The name and gross area are always shown,
                // while hole and corridor areas appear only when present or positive.
                var buf = "Area: " + dataObject.Name + ", ";
                buf += Unit.show(ETUnit.AREA_LARGE_UNIT, mArea.GrossArea, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                if (mArea.HoleCount > 0)
                {
                    buf += "\n Hole Area: " + Unit.show(ETUnit.AREA_LARGE_UNIT, mArea.HoleArea, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                }
                double corridorArea = mArea.CorridorArea;
                if (corridorArea > 0)
                {
                    buf += "\n Corridor Area: " + Unit.show(ETUnit.AREA_LARGE_UNIT, corridorArea, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                }
                if (mArea.IsTwoWaySpan)
                {
                    buf += "\n Span Type: Two-way ";
                }
                else
                {
                    buf += "\n Span Type: One-Way ";
                }
                // Global one-way spans name their global direction. A local one-way span prints
                // its computed direction vector, and two-way spans add nothing after the span
                // type.
                if (mArea.SpanType == SpanType.OneWayGlobal)
                {
                    buf += " Global " + mArea.GlobalSpanDirection.ToString() + " Direction";
                }
                else
                {
                    if (!mArea.IsTwoWaySpan)
                    {
                        buf += " Local Direction " + GraphicsSpanDirection(mArea).PrintVector();
                    }
                }
                // Mesh material and thickness are read only for auto-meshed areas, the same
                // condition GetAreaPropertyBuffers uses.
                if (mArea.AutoMeshPlates)
                {
                    buf += "\n Meshed Plates: Material " + mArea.Mesh.Material.ShortName + ",  Thickness " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mArea.Mesh.Thickness, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                }
                return buf;
            }
        }
    }
}
