/*
 * Draws an area load on a slab as lines of arrows along the edges of its boundary polygons, with
 * arrow lengths scaled from the corner pressures. It adds arrows around embedded load sub-regions
 * when a uniform load has a separate corridor pressure. Colors and size are static and shared by
 * every instance; they are rebuilt from preferences whenever the preferences-changed event fires,
 * or on first initialization while the size is still zero. RefreshGeometry rebuilds the line-view
 * children and reuses them for the picture view, and UpdateSelection calls it again. Text and
 * FlyOverText build their labels from the largest and smallest corner pressures that Extremes
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using static System.Math;
using Color = System.Windows.Media.Color;
using Vector3D = System.Windows.Media.Media3D.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;


namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// visual representation of load applied to three dimensional slabs
    /// </summary>
    public class AreaLoadVisual : VABaseVisual3D
    {
        private AreaLoad mLoad;
        /// <summary>
        /// Starts at zero so that InitializeClass can tell the preference values have not been read
        /// yet.
        /// </summary>
        private static int loadSize = 0;
        private static Color loadColor;
        private static Color loadSelectionColor;
        private static Color loadHighlightColor;
        /// <summary>
        /// Built from the field defaults before any preference is read; UpdateStaticObjects
        /// replaces it.
        /// </summary>
        public static PreferenceData loadPreferences = new PreferenceData(loadSize, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor));

        private static void OnPreferencesChange(object sender, EventArgs args)
        { UpdateStaticObjects(); }

        /// <summary>
        /// Runs once per type, so a single subscription refreshes the shared static colors for all
        /// instances.
        /// </summary>
        static AreaLoadVisual()
        { BaseGraphics.PreferencesChangedEvent += OnPreferencesChange; }

        public static void UpdateStaticObjects()
        {
            loadSize = VAGraphicSizes.AreaLoadThickness;
            loadColor = VAColors.AreaLoadColorPreference.ColorValue.ToMediaColor();
            loadSelectionColor = VAColors.LoadSelectionColorPreference.ColorValue.ToMediaColor();
            loadHighlightColor = VAColors.LoadHighlightColorPreference.ColorValue.ToMediaColor();
            // Replaces the shared preference data with brushes for the normal, selection and
            // highlight colors.
            loadPreferences =
                new PreferenceData(2.0, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor),
                    new SolidColorBrush(loadSelectionColor),new SolidColorBrush(loadHighlightColor));
        }

        public AreaLoadVisual(AreaLoad load, GraphicObjectLayer layer) : base(load,
            BaseVisual3D.VisualObjectType.MODEL_OBJECT, layer)
        {
            this.mLoad = load;
            // Line view and picture view share this one transform object, so a change made through
            // either field affects both.
            lineViewTransform =
                new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM|VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER);
            this.pictureViewTransform = this.lineViewTransform;
        }

        protected override void InitializeClass()
        {
            // Loads the static preferences only while loadSize is still non-positive, which means
            // not yet loaded or a zero thickness preference.
            if (loadSize <= 0) UpdateStaticObjects();
        }

        public bool IsVisible
        {
            get
            {
                // Stays false when there is no visible service case.
                var isVisible = false;
                var vsCase = VAModelFilter.Filter.VisibleServiceCase;
                if (vsCase != null)
                    isVisible = vsCase.ContainsLoad(mLoad);
                return isVisible;
            }
        }

        protected override PreferenceData Preferences => loadPreferences;

        /// <summary>
        /// Falls back to default criteria when no project is open.
        /// </summary>
        VACriteria Criteria => VA.Controller.IsProjectOpen ? VA.Controller.Project.Criteria : new VACriteria();

        protected override void RefreshGeometry()
        {
            ClearPixelTransformations();

            lineViewVisuals.Children.Clear();

            // Chooses the divisor for arrow lengths: ExtremeLoad.Extreme of this load when the
            // scaling preference is on, otherwise the load's own extreme pressure under the
            // criteria. A near-zero divisor returns with the children already cleared, so nothing
            // is drawn and the base refresh is skipped.
            var maxP = VAPreferences.ScaleLoadVisuals.BoolValue ? Abs(ExtremeLoad.Extreme(mLoad)) : Abs(mLoad.ExtremePressure(Criteria));
            if (maxP <= DoubleUtility.Tolerance) return;

            // Normalizes each corner pressure by maxP and snaps values below 0.01 to zero.
            // Example: maxP 10 and pressures 10, 5, 0.05 give 1, 0.5 and 0.
            var cps = mLoad.CornerPressures(Criteria)
                .Select(p => { var s = p / maxP; return Abs(s)<0.01?0:s; })
                .ToArray();

            // draw the outside boundary
            int offset = 0;
            // cps is one flat array covering every boundary, and offset holds the index of the
            // current boundary's first corner. Example: with boundaries of 4 and 3 corners, the
            // second one reads cps[4] to cps[6].
            foreach (var boundary in GetBoundaries())
            {
                var corners = boundary.CornerCount;
                for (int i = 0; i < corners; ++i)
                {
                    // Wraps the last corner back to the first so that the polygon closes.
                    int j = i + 1;
                    if (j == corners)
                        j = 0;
                    var pOnPlane1 = boundary.CornerPoints[i];
                    var pOnPlane2 = boundary.CornerPoints[j];
                    var p1 = BackItOff(new Point3D(pOnPlane1.X, pOnPlane1.Y, pOnPlane1.Z), LoadDirection);
                    var p2 = BackItOff(new Point3D(pOnPlane2.X, pOnPlane2.Y, pOnPlane2.Z), LoadDirection);
                    var pressure1 = cps[i + offset];
                    var pressure2 = cps[j + offset];
                    // There may be numerical issues, so limit the smallest value to some
                    // reasonable value.
                    pressure1 = Sign(pressure1) * Max(Abs(pressure1), smallestArrowLengthScale);
                    // Sign(0) is 0, so pressures snapped to zero stay zero; small nonzero ones are
                    // raised to smallestArrowLengthScale and keep their sign.
                    pressure2 = Sign(pressure2) * Max(Abs(pressure2), smallestArrowLengthScale);
                    // The third argument is true only for the closing edge of the polygon.
                    CreateLinearLineLoad(p1, p2, (i == corners - 1), pressure1, pressure2, LoadDirection, ref lineViewVisuals, largeArrowLengthScale: 1);
                }
                offset += corners;
            }

            // Corridor arrows are drawn only for a uniform load whose corridor pressure is nonzero
            // and differs from the field pressure.
            if (mLoad.MagnitudeData is AreaLoad.Uniform uniform && !uniform.Corridor.IsZero() &&
                !DoubleUtility.Equals(uniform.Corridor, uniform.Field))
            {
                var p = uniform.Corridor / maxP;
                p = Sign(p) * Max(Abs(p), smallestArrowLengthScale);
                // Only sub-regions of type Load or LoadAndMesh get corridor arrows, all with the
                // same scaled length p.
                foreach (var embed in mLoad.Area.SubRegions.Where(er =>
                    er.Type == AreaEmbedType.Load || er.Type == AreaEmbedType.LoadAndMesh))
                {
                    var corners = embed.CornerCount;
                    // k follows j one corner ahead, and the modulo wraps it to 0 on the last edge.
                    for (int j = 0, k = 1; j < corners; k = (k + 1) % corners, ++j)
                    {
                        Point3D p1, p2;
                        var point1 = embed.CornerPoints.ElementAt(j);
                        var point2 = embed.CornerPoints.ElementAt(k);
                        p1 = BackItOff(new Point3D(point1.X, point1.Y, point1.Z), LoadDirection);
                        p2 = BackItOff(new Point3D(point2.X, point2.Y, point2.Z), LoadDirection);
                        CreateLinearLineLoad(p1, p2, (j == corners - 1), p, p, LoadDirection, ref lineViewVisuals, largeArrowLengthScale: 1);
                    }
                }
            }

            // The picture view gets the same collection object, not a copy.
            pictureViewVisuals = lineViewVisuals;

            base.RefreshGeometry();
        }

        private Point3D BackItOff(Point3D pointOnPlate, Vector3D arrowDirection)
        {
            // Distance of 0.1 multiplied by the direction vector, so a non-unit vector changes the
            // actual offset.
            const double underPlate = .1;

            // Moves the point opposite to the load direction, off the plate surface.
            pointOnPlate.X -= underPlate * arrowDirection.X;
            pointOnPlate.Y -= underPlate * arrowDirection.Y;
            pointOnPlate.Z -= underPlate * arrowDirection.Z;
            return pointOnPlate;
        }

        /// <summary>
        /// Empty override: this class sets no transformation.
        /// </summary>
        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {  }

        public override void UpdateSelection()
        {
            base.UpdateSelection();
            // Every selection update triggers a full rebuild of the arrows.
            RefreshGeometry();
        }

        Vector3D LoadDirection
        {
            get { return new Vector3D(mLoad.DirectionVector.X, mLoad.DirectionVector.Y, mLoad.DirectionVector.Z); }
        }

        /// <summary>
        /// A linear load limited between its ends uses its own load boundary polygons; every other
        /// load uses the single outside boundary. The corner pressures must match the total corner
        /// count of these polygons for the cps indexing to hold.
        /// </summary>
        private IEnumerable<IPolygon3D> GetBoundaries()
        {
            // should we limit the boundary to the load bounds
            if (mLoad.MagnitudeData is AreaLoad.Linear laod && laod.BetweenEnds)
                return laod.LoadBoundary(mLoad);

            return MoreLinq.SequenceOne<IPolygon3D>(mLoad.Area.OutsideBoundary);
        }

        public override List<GraphicText> Text
        {
            get
            {
                var graphicTexts = new List<GraphicText>();
                // Labels appear only in model view.
                if (BaseGraphics.ActiveViewType != GraphicMode.Model) return graphicTexts;
                if (VAModelFilter.Filter.ShowLoadValues)
                {
                    // start is the largest corner pressure and end the smallest, so the label
                    // reads smallest -> largest.
                    var (start, end) = Extremes();
                    if (!Abs(start).IsZero() || !Abs(end).IsZero())
                    {
                        string extremesText = Unit.show(ETUnit.PRESSURE_UNIT, end, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        // A single value is shown when the largest and smallest pressures are
                        // equal.
                        if (!DoubleUtility.Equals(start, end))
                        {
                            extremesText += " -> ";
                            extremesText += Unit.show(ETUnit.PRESSURE_UNIT, start, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                        }

                        var lines = 1;
                        var additionalText = "";
                        if (mLoad.MagnitudeData is AreaLoad.Uniform areaLoad)
                        {
                            // The second line is added only for a nonzero corridor pressure on an
                            // area that has corridor area.
                            if (areaLoad.Corridor.NotZero() && mLoad.Area.CorridorArea > 0)
                            {
                                additionalText = $"Corridor: {Unit.ShowWithUnit(areaLoad.Corridor, ETUnit.PRESSURE_UNIT)}";
                                lines = 2;
                            }
                        }

                        var graphicText = new GraphicText();
                        graphicText.Paragraph = new string[lines];
                        graphicText.Paragraph[0] = extremesText;
                        if (lines == 2) graphicText.Paragraph[1] = additionalText;
                        // Anchored at the area centroid and oriented along the area's span
                        // direction.
                        graphicText.Location3D = new Point3D(mLoad.Area.Centroid.X, mLoad.Area.Centroid.Y, mLoad.Area.Centroid.Z);

                        var orientationDirection = AreaVisual.GraphicsSpanDirection(mLoad.Area);
                        graphicText.Vector = orientationDirection;
                        graphicTexts.Add(graphicText);
                    }
                }

                return graphicTexts;
            }
        }

        public override string FlyOverText
        {
            get
            {
                if (BaseGraphics.ActiveViewType != GraphicMode.Model) return "";
                // Parent is the service case that owns the load.
                var flyoversText = $"Area Load, Service Case: {mLoad.Parent.Name}";

                var (start, end) = Extremes(); //from -> to
                if (!Abs(start).IsZero() || !Abs(end).IsZero())
                {
                    // The branches cover Uniform, Linear and Wind; any other magnitude type adds
                    // no magnitude line but still shows the resultant.
                    if (mLoad.MagnitudeData is AreaLoad.Uniform)
                    {
                        var uniformLoad = mLoad.MagnitudeData as AreaLoad.Uniform;
                        flyoversText +=
                            $"\n Uniform Load: {Unit.ShowWithUnit(start, ETUnit.PRESSURE_UNIT)}";
                        if (uniformLoad.Corridor.NotZero() && mLoad.Area.CorridorArea > 0)
                        {
                            flyoversText +=
                                $", Corridor: {Unit.ShowWithUnit(uniformLoad.Corridor, ETUnit.PRESSURE_UNIT)}";
                        }
                    }
                    else if (mLoad.MagnitudeData is AreaLoad.Linear)
                    {
                        // Linear and wind loads show the smallest pressure --> the largest.
                        flyoversText +=
                            $"\n Linear Load: {Unit.show(ETUnit.PRESSURE_UNIT, end, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)} " +
                            $"--> {Unit.show(ETUnit.PRESSURE_UNIT, start, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)}";
                    }
                    else if (mLoad.MagnitudeData is AreaLoad.Wind)
                    {
                        flyoversText +=
                            $"\n Wind Load: {Unit.show(ETUnit.PRESSURE_UNIT, end, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)} " +
                            $"--> {Unit.show(ETUnit.PRESSURE_UNIT, start, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)}";
                    }

                    flyoversText +=
                        $"\n Resultant Load: {Unit.show(ETUnit.FORCE_UNIT, mLoad.CalculateResultant(Criteria), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)}";
                }
                else
                {
                    // Reached when both extremes are zero, including when there are no corner
                    // pressures.
                    flyoversText += "\n Load Magnitude is zero";
                }
                return flyoversText;
            }
        }
        /// <summary>
        /// Returns (max, min) of the corner pressures, or (0, 0) when there are none, which both
        /// labels treat as a zero load.
        /// </summary>
        private (double start,double end) Extremes()
        {
            var loads = mLoad.CornerPressures(Criteria).ToList();
            if (!loads.Any()) return (0, 0);
            return (loads.Max(), loads.Min());
        }
    }
}
