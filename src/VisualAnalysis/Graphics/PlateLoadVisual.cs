/*
 * Builds the 3D visual and the text labels for one plate load, with the geometry chosen by load
 * type. Uniform and linear pressures are drawn as line loads along each plate edge. Thermal
 * gradient and temperature change loads are drawn as pairs of opposing arrows above and below the
 * plate centroid. The shared static state (sizes, colors, preference brushes and two frozen arrow
 * meshes) is built by UpdateStaticObjects, which runs lazily while the meshes are null and again
 * each time the preferences-changed event fires. RefreshGeometry rebuilds lineViewVisuals, reuses
 * it as the picture view and records the selection state, so UpdateSelection rebuilds only when
 * that state changes. GetLoadText makes the per-edge labels that both Text and FlyOverText use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Linq;

using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.FEA.Load;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// Draws a plate load in the 3D view.
    /// </summary>
    public class PlateLoadVisual : VABaseVisual3D
    {
        /// <summary>
        /// Pixel thickness of the thermal arrows, copied from VAGraphicSizes in
        /// UpdateStaticObjects; the mesh builder gets half of it by integer division, so a
        /// thickness of 5 becomes 2.
        /// </summary>
        static public int temploadArrowPixelLineThickness;
        static public int temploadArrowPixelLength;

        /// <summary>
        /// Base load color, shared by every plate load visual; it is only refreshed from the
        /// preferences when UpdateStaticObjects runs.
        /// </summary>
        static public Color loadColor;     
        static private Color loadSelectionColor;
        static private Color loadHighlightColor;

        /// <summary>
        /// The load this visual draws; its type, pressures, thermal values and plate drive every
        /// geometry and label calculation.
        /// </summary>
        private PlateLoad mLoad;
        /// <summary>
        /// Selection state captured at the end of RefreshGeometry, so UpdateSelection can tell
        /// whether the selection changed since the last rebuild.
        /// </summary>
        private bool mLastSelection;

        /// <summary>
        /// Brushes handed to the base class through Preferences; UpdateStaticObjects replaces the
        /// two-brush set from the static constructor with one that adds selection and highlight
        /// brushes.
        /// </summary>
        static public PreferenceData loadPreferences;

        // these correspond to a uniform thermal gradient in the positive and negative direction (respectively)
        static protected MeshGeometry3D PosTempLoadArrow = null;
        /// <summary>
        /// Null until UpdateStaticObjects first runs, so InitializeClass and Preferences use a null
        /// mesh as the sign that the static objects still need building.
        /// </summary>
        static protected MeshGeometry3D NegTempLoadArrow = null;

        /// <summary>
        /// Static handler, so the subscription keeps no instance alive; it rebuilds all shared
        /// sizes, colors, brushes and meshes together.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            PlateLoadVisual.UpdateStaticObjects();
        }

        static PlateLoadVisual()
        {
            // Built with whatever loadColor holds when the type is initialized; the full brush set
            // is made later by UpdateStaticObjects.
            loadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor));

            // Subscribed once per type, since a static constructor runs only once, so every
            // preference change refreshes the shared objects a single time.
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        /// <summary>
        /// Sizes and colors are read first because the brushes below use the new colors and the
        /// meshes use the new sizes; reordering these steps would build stale brushes or meshes.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            temploadArrowPixelLineThickness = VAGraphicSizes.PlateLoadThickness;
            temploadArrowPixelLength = VAGraphicSizes.PlateLoadLength;

            loadColor = VAColors.PlateLoadColorPreference.ColorValue.ToMediaColor();
            loadSelectionColor = VAColors.LoadSelectionColorPreference.ColorValue.ToMediaColor();
            loadHighlightColor = VAColors.LoadHighlightColorPreference.ColorValue.ToMediaColor();

            PlateLoadVisual.loadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor), new SolidColorBrush(loadSelectionColor), new SolidColorBrush(loadHighlightColor));

            // these are generic for both types of thermal loads, so I do them once here and reference them in the constructors
            PlateLoadVisual.PosTempLoadArrow = BaseVisual3D.Arrow(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), PlateLoadVisual.temploadArrowPixelLength, PlateLoadVisual.temploadArrowPixelLineThickness / 2, false, 3);
            // Freezing the mesh makes it immutable, which lets the many GeometryModel3D objects
            // made in CreateOpposingArrows share this one instance.
            PlateLoadVisual.PosTempLoadArrow.Freeze();
            // Same axis, length and radius as the positive arrow; only the boolean argument
            // differs (true here), which gives the negative variant.
            PlateLoadVisual.NegTempLoadArrow = BaseVisual3D.Arrow(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), PlateLoadVisual.temploadArrowPixelLength, PlateLoadVisual.temploadArrowPixelLineThickness / 2, true, 3);
            PlateLoadVisual.NegTempLoadArrow.Freeze();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="load">Plate Loads</param>
        /// <param name="layer">GraphicObjectLayer for PlateLoadVisual</param>
        ///
        public PlateLoadVisual(PlateLoad load, GraphicObjectLayer layer)
            : base(load, BaseVisual3D.VisualObjectType.MODEL_OBJECT, layer)
        {
            // Kept as the concrete PlateLoad type so pressures, thermal values and the plate can
            // be read without casting the object given to the base class.
            mLoad = load;

            // The picture view shares this same transform object, so both views get the same pixel
            // and small-selection behavior.
            this.lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER);
            this.pictureViewTransform = this.lineViewTransform;
        }

        /// <summary>
        /// Initializes static classes.
        /// </summary>
        protected override void InitializeClass()
        {
            // A null mesh means the shared objects were never built, so this builds them once
            // before any instance draws.
            if (PlateLoadVisual.PosTempLoadArrow == null)
            {
                PlateLoadVisual.UpdateStaticObjects();
            }
        }

        /// <summary>
        /// True only when a visible service case exists and contains this load; with no visible
        /// case the result is false.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                bool isVisible = false;
                LoadCase serviceCase = VAModelFilter.Filter.VisibleServiceCase;
                if (serviceCase != null)
                {
                    isVisible = serviceCase.ContainsLoad(mLoad);
                }
                return isVisible;
            }
        }

        /// <summary>
        /// Accesses LoadPreferences for the load.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get
            {
                // Same lazy build as InitializeClass, so the preferences are never read before the
                // brushes exist, whichever of the two runs first.
                if (PlateLoadVisual.PosTempLoadArrow == null)
                {
                    PlateLoadVisual.UpdateStaticObjects();
                }
                return PlateLoadVisual.loadPreferences;
            }
        }

        /// <summary>
        /// Returns the arrow length factor; with scaling on, pressure 50 against an extreme of 200
        /// gives 0.25, raised to smallestArrowLengthScale if that is larger; the sign is dropped by
        /// Math.Abs.
        /// </summary>
        private double ArrowScale(double pressure)
        {
            if (VAPreferences.ScaleLoadVisuals.BoolValue)
            {
                double extreme = ExtremeLoad.Extreme(mLoad);
                if (!DoubleUtility.IsZero(extreme))
                {
                    return Math.Max(smallestArrowLengthScale, Math.Abs(pressure / extreme));
                }
                else
                {
                    // An extreme of zero would divide by zero, so full-length arrows are used
                    // instead.
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Creates the geometry for the uniform load visual.
        /// </summary>
        protected override void RefreshGeometry()
        {
            // Geometry is cleared first so repeated refreshes replace the old arrows instead of
            // stacking new ones on them.
            ClearPixelTransformations();
            this.lineViewVisuals.Children.Clear();

            switch (mLoad.LoadType)
            {
                case PlateLoadType.Uniform:
                {
                    // The load is uniform, so node 0's pressure stands for the whole plate;
                    // direction is true when that pressure is negative.
                    bool direction = false;
                    if(mLoad.LoadType == PlateLoadType.Uniform)
                        direction = mLoad.GetNodePressure(0) < 0;

                    // arrows must be drawn manually for 3d line loads
                    Node node1 = mLoad.Plate.ReferencedNode(0);
                    // The three nodes are read for every plate; a quad's fourth node is read only
                    // in the non-triangle branch below.
                    Node node2 = mLoad.Plate.ReferencedNode(1);
                    Node node3 = mLoad.Plate.ReferencedNode(2);

                    // dir is the direction the arrows are drawn along; tempDir only sets which
                    // side BackItOff moves the edge points to.
                    System.Windows.Media.Media3D.Vector3D dir = this.LoadDirection;
                    System.Windows.Media.Media3D.Vector3D tempDir = dir;

                    // In all four cases direction ends up false and the sign moves into dir;
                    // tempDir is -normal for a negative load drawn toward the plate or a positive
                    // load drawn away, and +normal otherwise.
                    if (!DrawLoadsAway && direction)
                    {
                        tempDir = -tempDir;
                        direction = !direction;
                        dir = -dir;
                    }
                    else if (DrawLoadsAway)
                    {
                        if (!direction)
                        {
                            tempDir = -tempDir;
                        }
                        else
                        {
                            direction = !direction;
                            dir = -dir;
                        }
                    }
                   
                    // Each corner is lifted off the plate along tempDir and nudged toward the
                    // centroid, so the arrows do not z-fight with the plate face.
                    System.Windows.Media.Media3D.Point3D p1 = this.BackItOff(new System.Windows.Media.Media3D.Point3D(node1.X, node1.Y, node1.Z), tempDir);
                    System.Windows.Media.Media3D.Point3D p2 = this.BackItOff(new System.Windows.Media.Media3D.Point3D(node2.X, node2.Y, node2.Z), tempDir);
                    System.Windows.Media.Media3D.Point3D p3 = this.BackItOff(new System.Windows.Media.Media3D.Point3D(node3.X, node3.Y, node3.Z), tempDir);

                    // Scaled by node 0's pressure, which matches every corner for a uniform load.
                    double loadScale = ArrowScale(mLoad.GetNodePressure(0));

                    // The Transform3DGroup returned for the first edge is passed to each later
                    // edge, and the boolean third argument is true only for the edge that closes
                    // the loop back to p1.
                    Transform3DGroup mesh = CreateUniformLineLoad(p1, p2, false, direction, dir, ref this.lineViewVisuals, loadScale);
                    CreateUniformLineLoad(p2, p3, false, direction, dir, ref this.lineViewVisuals, loadScale, false, mesh);

                    // A triangle closes with p3 to p1; a quad adds p3 to p4 and then closes with
                    // p4 to p1.
                    if (mLoad.Plate.IsATriangle)
                    {
                        CreateUniformLineLoad(p3, p1, true, direction, dir, ref this.lineViewVisuals, loadScale, false, mesh);
                    }
                    else
                    {
                        Node node4 = mLoad.Plate.ReferencedNode(3);
                        System.Windows.Media.Media3D.Point3D p4 = this.BackItOff(new System.Windows.Media.Media3D.Point3D(node4.X, node4.Y, node4.Z), tempDir);

                        CreateUniformLineLoad(p3, p4, false, direction, dir, ref this.lineViewVisuals, loadScale, false, mesh);
                        CreateUniformLineLoad(p4, p1, true, direction, dir, ref this.lineViewVisuals, loadScale, false, mesh);
                    }
                    break;
                }

                case PlateLoadType.Linear:
                case PlateLoadType.Hydrostatic:
                case PlateLoadType.LinearMesh:
                {
                    // Sized for a quad; a triangle fills and reads only the first three entries.
                    double[] mags = new double[4];
                    int nodeCount = 4;
                    if (mLoad.Plate.IsATriangle)
                    {
                        nodeCount = 3;
                    }

                    // maxLoad becomes the largest absolute corner pressure; starting at
                    // double.MinValue means the first corner always replaces it.
                    double maxLoad = double.MinValue;
                    for (int i = 0; i < nodeCount; i++)
                    {
                        maxLoad = Math.Max(Math.Abs(mLoad.GetNodePressure(i)), maxLoad);
                    }

                    // With all corners at zero nothing is drawn; the break skips only the arrows,
                    // so the shared steps after the switch still run on the cleared collection.
                    if (maxLoad <= 0)
                    {
                        break;
                    }

                    bool direction = false;
                    bool containsReverseDirections = false;
                    // Pressures 10, -20 and 5 give max 20 and mags 0.5, -1 and 0.25; direction
                    // becomes true from the negative corner and containsReverseDirections becomes
                    // true from the positive ones.
                    for (int i = 0; i < nodeCount; i++)
                    {
                        mags[i] = mLoad.GetNodePressure(i) / maxLoad;
                        if (mags[i] < 0)
                        {
                            direction = true;
                        }

                        if (mags[i] > 0)
                        {
                            containsReverseDirections = true;
                        }
                    }

                    // Scales by the largest magnitude, so the longest arrow matches the
                    // extreme-based ratio and shorter ones follow from mags.
                    double loadScale = ArrowScale(maxLoad);

                    bool reverseAllArrows = false;
                    // Arrows are reversed when loads drawn away have no negative corner, or when
                    // loads drawn toward the plate have at least one.
                    if ((DrawLoadsAway && !direction) || (!DrawLoadsAway && direction))
                    {
                        reverseAllArrows = true;
                    }

                    System.Windows.Media.Media3D.Vector3D dir = this.LoadDirection;
                    if (reverseAllArrows)
                    {
                        dir = -dir;
                    }

                    // When corners carry both signs, output doubles the vector given to BackItOff,
                    // which doubles its offset along the normal and leaves more room for arrows on
                    // both sides.
                    double output = 1;
                    if (containsReverseDirections && direction)
                    {
                        output = 2;
                    }

                    // Each corner is joined to the next with wraparound, so a quad draws edges
                    // 0-1, 1-2, 2-3 and 3-0.
                    for (int i = 0; i < nodeCount; i++)
                    {
                        int j = i + 1;
                        if (j == nodeCount)
                        {
                            j = 0;
                        }

                        IXRARIX.VisualAnalysis.Data.Structure.Node n1 = mLoad.Plate.ReferencedNode(i);
                        IXRARIX.VisualAnalysis.Data.Structure.Node n2 = mLoad.Plate.ReferencedNode(j);
                        System.Windows.Media.Media3D.Point3D p1 = this.BackItOff(new System.Windows.Media.Media3D.Point3D(n1.X, n1.Y, n1.Z), (output * dir));
                        System.Windows.Media.Media3D.Point3D p2 = this.BackItOff( (new System.Windows.Media.Media3D.Point3D(n2.X, n2.Y, n2.Z)), (output * dir));

                        double s = mags[i];
                        double e = mags[j];
                        // The magnitudes are negated together with dir, so flipping both keeps
                        // each arrow pointing the same way in space.
                        if(reverseAllArrows)
                        {
                            s = -s;
                            e = -e;
                        }
                        // The last-edge flag is true only for the edge that wraps back to corner
                        // 0.
                        CreateLinearLineLoad(p1, p2, i == (nodeCount - 1), s, e, dir, ref this.lineViewVisuals, loadScale);
                    }
                    break;
                }

                case PlateLoadType.ThermalGradient:
                {
                    // Thermal arrows lie in the plate plane, along its local X and Y axes.
                    Vector3D dirX = new System.Windows.Media.Media3D.Vector3D(mLoad.Plate.LocalX.X, mLoad.Plate.LocalX.Y, mLoad.Plate.LocalX.Z);
                    Vector3D dirY = new System.Windows.Media.Media3D.Vector3D(mLoad.Plate.LocalY.X, mLoad.Plate.LocalY.Y, mLoad.Plate.LocalY.Z);

                    // a positive gradient goes away from the plate while a negative one goes into the plate
                    CreateOpposingArrows(dirX, mLoad.ThermalGradient < 0, true);
                    // Top-face arrows take the negative mesh when the gradient is below zero.
                    CreateOpposingArrows(dirY, mLoad.ThermalGradient < 0, true);

                    // The bottom face uses the opposite test, so a gradient of -3 gives negative
                    // arrows on top and positive below; a gradient of zero gives positive arrows
                    // on both faces.
                    CreateOpposingArrows(dirX, mLoad.ThermalGradient > 0, false);
                    CreateOpposingArrows(dirY, mLoad.ThermalGradient > 0, false);
                    break;
                }

                case PlateLoadType.TemperatureChange:
                {
                    Vector3D dirX = new System.Windows.Media.Media3D.Vector3D(mLoad.Plate.LocalX.X, mLoad.Plate.LocalX.Y, mLoad.Plate.LocalX.Z);
                    Vector3D dirY = new System.Windows.Media.Media3D.Vector3D(mLoad.Plate.LocalY.X, mLoad.Plate.LocalY.Y, mLoad.Plate.LocalY.Z);

                    // Unlike the gradient case, both faces use the same test, so a temperature
                    // change looks alike on the top and bottom.
                    CreateOpposingArrows(dirX, mLoad.ThermalIncrease < 0, true);
                    CreateOpposingArrows(dirY, mLoad.ThermalIncrease < 0, true);
                    CreateOpposingArrows(dirX, mLoad.ThermalIncrease < 0, false);
                    CreateOpposingArrows(dirY, mLoad.ThermalIncrease < 0, false);
                    break;
                }
            }

            // The picture view shares the same collection, so one rebuild updates both views
            // before the base refresh runs.
            this.pictureViewVisuals = this.lineViewVisuals;
            base.RefreshGeometry();
            // Recorded after the rebuild so UpdateSelection compares against the state this
            // geometry was drawn with.
            mLastSelection = mLoad.IsSelected;
        }

        // Moves the point on the plate back a little bit into the sky so as to avoid
        // z-fighting with the plate itself. The point is also moved in the direction
        // of the plate centroid as this will reduce the chance for errors
        private Point3D BackItOff(Point3D pointOnPlate, Vector3D arrowDirection)
        {
            // High-quality and transparent picture views move by 5/8 of the plate thickness, so a
            // thickness of 0.4 gives 0.25; other qualities move by a fixed 1.0 model unit.
            double distToMove;
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.HIGH_QUALITY ||
                DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY)
            {
                distToMove = mLoad.Plate.Thickness * 5.0 / 8.0;
            }
            else
            {
                distToMove = 1.0;
            }

            // The move is against arrowDirection, and its length grows with that vector's length,
            // which is why passing 2*dir doubles the offset.
            pointOnPlate.X -= distToMove * arrowDirection.X;
            pointOnPlate.Y -= distToMove * arrowDirection.Y;
            pointOnPlate.Z -= distToMove * arrowDirection.Z;

            // Vector from the lifted point toward the centroid; once normalized, only its
            // direction matters.
            Vector3D plateOuterMost = new Vector3D(mLoad.Plate.Centroid.X - pointOnPlate.X,
                                                   mLoad.Plate.Centroid.Y - pointOnPlate.Y,
                                                   mLoad.Plate.Centroid.Z - pointOnPlate.Z);

            plateOuterMost.Normalize();

            // The inward nudge is a twentieth of the shortest side, so a shortest side of 10 gives
            // 0.5 and the points always stay inside small plates.
            double backBy = mLoad.Plate.ShortestSide / 20.0;

            pointOnPlate.X += plateOuterMost.X * backBy;
            pointOnPlate.Y += plateOuterMost.Y * backBy;
            pointOnPlate.Z += plateOuterMost.Z * backBy;

            return pointOnPlate;
        }

        /// <summary>
        /// Creates a pair of opposing arrows either on the top or bottom of the plate that point along the vector 'dir'
        /// The direction of the arrows can be regulated by isNegative (being true gives the negative arrow).
        /// The side of the plate that these arrows are on can be regulated by isTop (being true is top)
        /// </summary>
        /// <param name="dir">Direction the arrows will point</param>
        /// <param name="isNegative">isNegative being true gives the negative arrow</param>
        /// <param name="isTop">The side of the plate</param>
        private void CreateOpposingArrows(Vector3D dir, bool isNegative, bool isTop)
        {
            // Full arrow length in model units; each arrow is placed a fifth of this length from
            // the start point.
            double arrowLength = UI.Graphics.BaseVisual3D.loadArrowPixelLength * UI.Graphics.BaseGraphics.PixelSize;

            Vector3D plateNormal = new System.Windows.Media.Media3D.Vector3D(mLoad.Plate.LocalZ.X, mLoad.Plate.LocalZ.Y, mLoad.Plate.LocalZ.Z);
            // Default offset from the plate surface is a fifth of the thermal arrow pixel length;
            // only HIGH_QUALITY swaps it for 1.4 plate thicknesses.
            double distToMove = temploadArrowPixelLength * BaseGraphics.PixelSize / 5.0;

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.HIGH_QUALITY)
            {
                distToMove = mLoad.Plate.Thickness * 1.4;
            }

            // The bottom-face arrows use the same offset along the reversed normal.
            if (!isTop)
            {
                distToMove = -distToMove;
            }

            Point3D frontStart = new Point3D(mLoad.Plate.Centroid.X, mLoad.Plate.Centroid.Y, mLoad.Plate.Centroid.Z);
            frontStart.X += distToMove * plateNormal.X;
            frontStart.Y += distToMove * plateNormal.Y;
            frontStart.Z += distToMove * plateNormal.Z;

            // The front arrow sits a fifth of arrowLength along dir from the lifted centroid
            // point.
            Point3D frontEnd = new Point3D(frontStart.X + (dir.X * arrowLength) / 5, frontStart.Y + (dir.Y * arrowLength) / 5, frontStart.Z + (dir.Z * arrowLength) / 5);
            GeometryModel3D gFront = new GeometryModel3D();
            if (isNegative)
            {
                gFront.Geometry = NegTempLoadArrow;
            }
            else
            {
                gFront.Geometry = PosTempLoadArrow;
            }

            // The front arrow is oriented along dir and the back one along -dir, so the pair is a
            // mirror image about frontStart.
            CreateUnitArrowTransform(gFront, frontEnd, dir, false, 1);
            // The visual's current material is used, which keeps the thermal arrows in step with
            // the edge arrows' color.
            gFront.Material = this.Material;
            this.lineViewVisuals.Children.Add(gFront);

            // Mirror of frontEnd about frontStart, a fifth of arrowLength against dir.
            Point3D backStart = new Point3D(frontStart.X - (dir.X * arrowLength) / 5, frontStart.Y - (dir.Y * arrowLength) / 5, frontStart.Z - (dir.Z * arrowLength) / 5);

            GeometryModel3D gBack = new GeometryModel3D();
            if (isNegative)
            {
                gBack.Geometry = NegTempLoadArrow;
            }
            else
            {
                gBack.Geometry = PosTempLoadArrow;
            }

            CreateUnitArrowTransform(gBack, backStart, -dir, false, 1);

            gBack.Material = this.Material;
            this.lineViewVisuals.Children.Add(gBack);
        }

        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
        }

        /// <summary>
        /// Updates the Load's selected state.
        /// </summary>
        public override void UpdateSelection()
        {
            base.UpdateSelection();
            // Rebuilding is skipped unless the selection changed since the last RefreshGeometry.
            if (!(mLoad.IsSelected == mLastSelection))
            {
                RefreshGeometry();
            }
        }

        private System.Windows.Media.Media3D.Vector3D LoadDirection
        {
            get
            {
                // The plate's Normal is copied into the WPF vector type on each access, so it
                // always follows the current plate.
                return new System.Windows.Media.Media3D.Vector3D(mLoad.Plate.Normal.X, mLoad.Plate.Normal.Y, mLoad.Plate.Normal.Z);
            }
        }

        /// <summary>
        /// Displays the Load label.
        /// </summary>
        public override List<GraphicText> Text
        {
            get
            {
                // When load values are hidden, an empty list is returned rather than null.
                if (VAModelFilter.Filter.ShowLoadValues)
                {
                    return this.GetLoadText();
                }
                return new List<GraphicText>();
            }
        }

        private List<GraphicText> GetLoadText()
        {
            // This method returns all of the text attached to the plate load visual
            // which includes the text that displays the magnitude of loads on the
            // corners of the plate.
            List<GraphicText> labels = new List<GraphicText>();

            // if there are no points we cannot have anything to show text about, so we return the empty list
            if (mLoad.Plate == null || mLoad.Plate.CornerPoints == null)
            {
                // A missing plate or missing corner points yields an empty list, which FlyOverText
                // turns into a null description.
                return labels;
            }

            // the 'maximum load' is the load with the greatest absolute value.
            double maxLoad = 0;
            // maxLoad keeps its sign: corner pressures -30 and 20 give -30, so normalized values
            // keep their direction relative to it.
            for (int i = 0; i < mLoad.Plate.CornerCount; i++)
            {
                double tmp = mLoad.GetNodePressure(i);
                if (Math.Abs(tmp) > Math.Abs(maxLoad))
                {
                    maxLoad = tmp;
                }
            }

            // Thermal loads replace the pressure maximum with their single thermal value.
            if (mLoad.LoadType == PlateLoadType.ThermalGradient)
            {
                maxLoad = mLoad.ThermalGradient;
            }
            else if (mLoad.LoadType == PlateLoadType.TemperatureChange)
            {
                maxLoad = mLoad.ThermalIncrease;
            }

            // we only want to try and show text when the load is not 0, otherwise we will get division by 0 problems in when calculating stuff
            //   and we aren't really trying to display a zero load anyway
            if (!DoubleUtility.IsZero(Math.Abs(maxLoad)))
            {
                // so we create text for every corner of the plate
                for (int i = 0; i < mLoad.Plate.CornerCount; i++)
                {
                    // first, we get the corner, point, and normalized load (i.e. the load of the corner divided by the max load)
                    // for the corner we are analyzing....
                    int nextI = i;
                    // nextI is simply i, the current corner.
                    IXRARIX.Core.Geometry.Point3D p1 = new IXRARIX.Core.Geometry.Point3D(mLoad.Plate.ReferencedNode(nextI));

                    // Thermal types override the pressure with the one thermal value, so every
                    // corner gets the same value and a normalized load of 1.
                    double load1 = mLoad.GetNodePressure(nextI);
                    if (mLoad.LoadType == PlateLoadType.ThermalGradient)
                    {
                        load1 = mLoad.ThermalGradient;
                    }
                    else if (mLoad.LoadType == PlateLoadType.TemperatureChange)
                    {
                        load1 = mLoad.ThermalIncrease;
                    }
                    // With pressures 20 and max -30 this gives -0.667; the zero check above keeps
                    // maxLoad from being zero.
                    double normLoad1 = load1 / maxLoad;

                    // ... then, we do the same thing for the next corner
                    int j = i + 1;
                    // The last corner pairs with corner 0, so each label describes one edge.
                    if (i == mLoad.Plate.CornerCount - 1)
                    {
                        j = 0;
                    }

                    IXRARIX.Core.Geometry.Point3D p2 = new IXRARIX.Core.Geometry.Point3D(mLoad.Plate.ReferencedNode(j));

                    double load2 = mLoad.GetNodePressure(j);
                    if (mLoad.LoadType == PlateLoadType.ThermalGradient)
                    {
                        load2 = mLoad.ThermalGradient;
                    }
                    else if (mLoad.LoadType == PlateLoadType.TemperatureChange)
                    {
                        load2 = mLoad.ThermalIncrease;
                    }
                    double normLoad2 = load2 / maxLoad;


                    // now that we have the two points and the two normalized loads, we create space to copy
                    // the corners to so that we don't intefere with the actual points
                    IXRARIX.Core.Geometry.Vector3D plateNormal = new IXRARIX.Core.Geometry.Vector3D(mLoad.Plate.Normal);

                    // Labels follow the arrows to the opposite side when loads are drawn away from
                    // the plate.
                    if (VAPreferences.DrawLoadsAway.BoolValue)
                    {
                        plateNormal.ReverseDirection();
                    }

                    // first, we determine the direction that the text will move in, based on the sum of
                    //   the normalized loads ... we don't want them to overlap each other
                    double sign = TextHeight * 1.1 * Math.Sign(normLoad1 + normLoad2) * BaseGraphics.PixelSize;
                    // A sum of exactly zero has Math.Sign 0, which would leave the label on the
                    // edge; it is pushed one text height below instead.
                    if (DoubleUtility.IsZero(normLoad1 + normLoad2))
                    {
                        sign = -TextHeight * 1.1 * BaseGraphics.PixelSize;
                    }

                    // ... so, we create space for the text and then create the text
                    double magnitude = loadArrowPixelLength * normLoad1 * BaseGraphics.PixelSize;
                    // Each corner moves by the arrow length times its normalized load, so a corner
                    // at -0.5 moves half an arrow length against the normal.
                    p1.X += plateNormal.X * magnitude;
                    p1.Y += plateNormal.Y * magnitude;
                    p1.Z += plateNormal.Z * magnitude;
                    magnitude = loadArrowPixelLength * normLoad2 * BaseGraphics.PixelSize;
                    p2.X += plateNormal.X * magnitude;
                    p2.Y += plateNormal.Y * magnitude;
                    p2.Z += plateNormal.Z * magnitude;

                    // Pressure units are the default; the thermal types use gradient or
                    // temperature units for the first value.
                    string value = Unit.show(ETUnit.PRESSURE_UNIT, load1, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    if (mLoad.LoadType == PlateLoadType.ThermalGradient)
                    {
                        value = Unit.show(ETUnit.TEMPERATURE_GRADIENT_UNIT, load1, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    }
                    else if (mLoad.LoadType == PlateLoadType.TemperatureChange)
                    {
                        value = Unit.show(ETUnit.TEMPERATURE_UNIT, load1, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    }

                    // A second value is appended only for edges whose end loads differ; for
                    // thermal types load1 and load2 are the same value, so their text has one
                    // value.
                    if (!DoubleUtility.Equals(load1, load2))
                    {
                        value = value + " -> " + Unit.show(ETUnit.PRESSURE_UNIT, load2, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    }
                    GraphicText text = new GraphicText();
                    text.Paragraph = new string[] { value };
                    // The label sits at the midpoint of the two displaced corners and is then
                    // offset by sign along the normal.
                    text.Location3D = new Point3D((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
                    text.Location3D.X += sign * plateNormal.X;
                    text.Location3D.Y += sign * plateNormal.Y;
                    text.Location3D.Z += sign * plateNormal.Z;
                    // Uses the plate normal before any reversal, unlike the displacement above.
                    text.AbsoluteDirection = new IXRARIX.Core.Geometry.Vector3D(this.LoadDirection.X, LoadDirection.Y, LoadDirection.Z);
                    // The text runs along the edge direction from p1 to p2.
                    IXRARIX.Core.Geometry.Vector3D tempVec = new IXRARIX.Core.Geometry.Vector3D(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
                    tempVec.Normalize();
                    text.Vector = tempVec;

                    labels.Add(text);
                }
            }

            return labels;
        }

        /// <summary>
        /// Returns the description of the Plate Load.
        /// </summary>
        override public string FlyOverText
        {
            get
            {
                // Outside the model view there is no description, shown by an empty string.
                if (BaseGraphics.ActiveViewType != GraphicMode.Model)
                {
                    return "";
                }
                // A null result signals a zero load or a missing plate, since GetLoadText then
                // returns no labels.
                List<GraphicText> texts = new List<GraphicText>();
                texts = this.GetLoadText();
                string text = null;

                if (texts.Count() > 0)
                {
                    text = "Plate Load Service Case: " + mLoad.Parent.Name;
                    text += "\n Type: ";
                    if (mLoad.LoadType == PlateLoadType.Linear)
                        text += "Linear Pressure";
                    else if (mLoad.LoadType == PlateLoadType.Hydrostatic)
                        text += "Hydrostatic Pressure";
                    else if (mLoad.LoadType == PlateLoadType.LinearMesh)
                        text += "Linear Varying Pressure";
                    else if (mLoad.LoadType == PlateLoadType.ThermalGradient)
                        text += "Temperature Gradient";
                    else if (mLoad.LoadType == PlateLoadType.TemperatureChange)
                        text += "Temperature Change";
                    else
                        text += "Uniform Pressure";

                    // The magnitude is the first label's text, which describes the edge from
                    // corner 0 to corner 1.
                    text += "\n Magnitude: " + texts[0].Paragraph[0];
                }
                return text;
            }
        }
    }
}
