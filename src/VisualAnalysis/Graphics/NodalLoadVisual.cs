/*
 * Draws a nodal load as one arrow or arc-arrow mesh at its node and builds its value label and
 * hover text. The twelve meshes are static and shared by every instance. UpdateStaticObjects
 * rebuilds them, along with the colors and PreferenceData, either lazily while XLoadArrow is still
 * null or whenever BaseGraphics raises PreferencesChangedEvent. RefreshGeometry picks one shared
 * mesh by load type and sign, scales it and moves it to the node, and places it in a single model
 * group used by both line and picture views. GetLoadingText feeds both Text and FlyOverText.
 */
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using Ab3d.Meshes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Graphics {
    public class NodalLoadVisual : VABaseVisual3D {
        /// <summary>
        /// Sizes and colors are copied from preferences by UpdateStaticObjects, so they hold zero
        /// or default values until it first runs.
        /// </summary>
        public static Int32 nodalLoadArrowPixelLineThickness;
        public static Int32 nodalLoadArrowPixelLength;
        public static Color loadColor;
        public static Color loadHighlightColor;
        public static Color loadSelectionColor;
        /// <summary>
        /// When true, straight arrows are built along the sign direction of the load. When false,
        /// they are built along the opposite direction with the other Arrow flag. GetLoadingText
        /// flips its text vector to match.
        /// </summary>
        public static Boolean drawLoadAway;

        /// <summary>
        /// The load drawn here: its Type and the sign of Magnitude choose the mesh, while Direction
        /// and Node set orientation and placement.
        /// </summary>
        private NodeLoad mLoad;

        // visual properties are read on a per visual basis.
        public static PreferenceData nodalLoadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor));

        /// <summary>
        /// Straight arrows for force and settlement loads, used for zero or positive magnitudes.
        /// Null until UpdateStaticObjects first runs, which is what the lazy checks below test.
        /// </summary>
        public static MeshGeometry3D XLoadArrow = null;
        public static MeshGeometry3D YLoadArrow = null;
        public static MeshGeometry3D ZLoadArrow = null;

        /// <summary>
        /// Arc arrows for moments and rotations; unlike the straight arrows, their directions do
        /// not depend on drawLoadAway.
        /// </summary>
        public static MeshGeometry3D XLoadArcArrow = null;
        public static MeshGeometry3D YLoadArcArrow = null;
        public static MeshGeometry3D ZLoadArcArrow = null;

        /// <summary>
        /// Straight arrows used when the magnitude is negative.
        /// </summary>
        public static MeshGeometry3D NegXLoadArrow = null;
        public static MeshGeometry3D NegYLoadArrow = null;
        public static MeshGeometry3D NegZLoadArrow = null;

        public static MeshGeometry3D NegXLoadArcArrow = null;
        public static MeshGeometry3D NegYLoadArcArrow = null;
        public static MeshGeometry3D NegZLoadArcArrow = null;

        static void OnPreferencesChange(object sender, EventArgs args) {
            NodalLoadVisual.UpdateStaticObjects();
        }

        /// <summary>
        /// The static subscription lasts for the whole process, so each preference change rebuilds
        /// the shared meshes for all nodal load visuals. An existing visual shows the new mesh only
        /// when its RefreshGeometry next assigns lineView.Geometry.
        /// </summary>
        static NodalLoadVisual() {
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        /// <summary>
        /// Every shared mesh and the PreferenceData are replaced together, so callers must not keep
        /// references to the old meshes if they expect preference changes to show.
        /// </summary>
        public static void UpdateStaticObjects() {
            nodalLoadArrowPixelLineThickness = VAGraphicSizes.NodalLoadThickness;
            nodalLoadArrowPixelLength = VAGraphicSizes.NodalLoadLength;

            loadSelectionColor = VAColors.LoadSelectionColorPreference.ColorValue.ToMediaColor();
            loadHighlightColor = VAColors.LoadHighlightColorPreference.ColorValue.ToMediaColor();
            loadColor = VAColors.NodalLoadColorPreference.ColorValue.ToMediaColor();

            drawLoadAway = VAPreferences.DrawLoadsAway.BoolValue;

            nodalLoadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor), new SolidColorBrush(loadSelectionColor), new SolidColorBrush(loadHighlightColor));

            // Integer arithmetic divides before multiplying. With a length of 31 and a thickness
            // of 5, loadArrowLength is 31 / 3 * 2 = 20 and the thickness argument is 5 / 2 = 2.
            Int32 loadArrowLength = nodalLoadArrowPixelLength / 3 * 2;
            // Both branches fill the same six fields. The non-away branch negates each direction
            // and passes true instead of false, so a positive X load gets a mesh built along -X.
            if (drawLoadAway) {
                XLoadArrow = BaseVisual3D.Arrow(new Vector3D(1, 0, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, 3);
                YLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 1, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, 3);
                ZLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 0, 1), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, 3);
                NegXLoadArrow = BaseVisual3D.Arrow(new Vector3D(-1, 0, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, 3);
                NegYLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, -1, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, 3);
                NegZLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 0, -1), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, 3);
            } else {
                XLoadArrow = BaseVisual3D.Arrow(new Vector3D(-1, 0, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, true, 3);
                YLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, -1, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, true, 3);
                ZLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 0, -1), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, true, 3);
                NegXLoadArrow = BaseVisual3D.Arrow(new Vector3D(1, 0, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, true, 3);
                NegYLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 1, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, true, 3);
                NegZLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 0, 1), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, true, 3);
            }

            // All six arcs span a quarter turn (π/2) and are built the same way in both drawing
            // modes.
            XLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(1, 0, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, Math.PI / 2);
            YLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(0, 1, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, Math.PI / 2);
            ZLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(0, 0, 1), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, Math.PI / 2);
            NegXLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(-1, 0, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, Math.PI / 2);
            NegYLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(0, -1, 0), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, Math.PI / 2);
            NegZLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(0, 0, -1), loadArrowLength, nodalLoadArrowPixelLineThickness / 2, false, Math.PI / 2);
        }

        /// <summary>
        /// The line and picture views share one VisualTransform with pixel scaling and small XY
        /// selection expansion. The geometry itself is built later, in RefreshGeometry.
        /// </summary>
        public NodalLoadVisual(
            NodeLoad load,
            GraphicObjectLayer layer
        ) : base(load, VisualObjectType.MODEL_OBJECT, layer) {
            mLoad = load;

            // Set pixel transformations
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER);
            pictureViewTransform = lineViewTransform;
        }

        /// <summary>
        /// Builds the shared meshes only on first use; later rebuilds come from the preference
        /// event.
        /// </summary>
        protected override void InitializeClass() {
            if (XLoadArrow == null) {
                UpdateStaticObjects();
            }
        }

        /// <summary>
        /// Also checks XLoadArrow, so a caller reaching Preferences before InitializeClass gets
        /// data built from current preferences. Otherwise it would get the field initializer's
        /// version, made with loadColor still at its default value.
        /// </summary>
        protected override PreferenceData Preferences {
            get {
                if (XLoadArrow == null) {
                    UpdateStaticObjects();
                }
                return nodalLoadPreferences;
            }
        }

        /// <summary>
        /// Builds a fresh GeometryModel3D each time from a shared mesh, a scale and a direction
        /// transform, then replaces the line-view contents with it.
        /// </summary>
        protected override void RefreshGeometry() {
            GeometryModel3D lineView = new GeometryModel3D();
            // Take into account the relative magnitude of this load vs. load
            // of same type
            Double lengthScale = 1;
            if (VAPreferences.ScaleLoadVisuals.BoolValue) {
                // With scaling on, the size follows |Magnitude / extreme| with a floor of 0.45.
                // For example, magnitude -5 with extreme 20 gives 0.25, raised to 0.45, and
                // magnitude 15 gives 0.75. A zero extreme leaves the scale at 1.
                Double extreme = ExtremeLoad.Extreme(mLoad);
                if (!DoubleUtility.IsZero(extreme)) {
                    lengthScale = Math.Abs(mLoad.Magnitude / extreme);
				    lengthScale = Math.Max(0.45, lengthScale);
                }
            }

            // Force and settlement loads share straight arrows; moment and rotation loads share
            // arc arrows. A magnitude of exactly 0 takes the positive mesh. Every type reaching
            // this switch must match a case, because Geometry is dereferenced by Freeze below.
            switch (mLoad.Type) {
                case NodeLoadType.ForceX:
                case NodeLoadType.SettlementX:
                    if (mLoad.Magnitude >= 0) lineView.Geometry = XLoadArrow;
                    else lineView.Geometry = NegXLoadArrow;
                    break;
                case NodeLoadType.ForceY:
                case NodeLoadType.SettlementY:
                    if (mLoad.Magnitude >= 0) lineView.Geometry = YLoadArrow;
                    else lineView.Geometry = NegYLoadArrow;
                    break;
                case NodeLoadType.ForceZ:
                case NodeLoadType.SettlementZ:
                    if (mLoad.Magnitude >= 0) lineView.Geometry = ZLoadArrow;
                    else lineView.Geometry = NegZLoadArrow;
                    break;
                case NodeLoadType.MomentX:
                case NodeLoadType.RotationX:
                    if (mLoad.Magnitude >= 0) lineView.Geometry = XLoadArcArrow;
                    else lineView.Geometry = NegXLoadArcArrow;
                    break;
                case NodeLoadType.MomentY:
                case NodeLoadType.RotationY:
                    if (mLoad.Magnitude >= 0) lineView.Geometry = YLoadArcArrow;
                    else lineView.Geometry = NegYLoadArcArrow;
                    break;
                case NodeLoadType.MomentZ:
                case NodeLoadType.RotationZ:
                    if (mLoad.Magnitude >= 0) lineView.Geometry = ZLoadArcArrow;
                    else lineView.Geometry = NegZLoadArcArrow;
                    break;
            }

            // Existing pixel transforms are cleared first. The scaled, direction-aligned transform
            // is then built and translated to the node's coordinates.
            base.ClearPixelTransformations();

            Transform3DGroup transformArrows = base.CreateArrowTransformWOTranslate(lengthScale, mLoad.Direction);
            TranslateArrowTransform(lineView, mLoad.Node.X, mLoad.Node.Y, mLoad.Node.Z, transformArrows);

            lineView.Material = Material;
            // This freezes the shared static mesh itself, so every visual that uses it sees it
            // frozen.
            lineView.Geometry.Freeze();

            // Only one model in line view all others go empty
            lineViewVisuals.Children.Clear();
            lineViewLines = lineView;
            lineViewVisuals.Children.Add(lineViewLines);

            // Aliasing the picture-view group to the line-view group makes both views show this
            // one model.
            pictureViewVisuals = lineViewVisuals;

            base.RefreshGeometry();
        }

        /// <summary>
        /// Does nothing and skips the base call; this visual is placed only by the transforms built
        /// in RefreshGeometry.
        /// </summary>
        protected override void SetTransformation(IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType type = IXRARIX.UI.Graphics.BaseVisual3D.ETGraphicChangeType.Everything) {
        }

        /// <summary>
        /// Labels appear only while the filter's ShowLoadValues is on; otherwise the list is empty.
        /// </summary>
        public override List<GraphicText> Text {
            get {
                Boolean showLoads = VAModelFilter.Filter.ShowLoadValues;

                if (showLoads) return this.GetLoadingText();
                else return new List<GraphicText>();
            }
        }
        /// <summary>
        /// Returns one label for a known load type and an empty list otherwise. It ignores the
        /// ShowLoadValues filter, so FlyOverText still has text when labels are hidden.
        /// </summary>
        private List<GraphicText> GetLoadingText() {
            List<GraphicText> toReturn = new List<GraphicText>();
            Point3D point = new Point3D(mLoad.Node.X, mLoad.Node.Y, mLoad.Node.Z);
            // The text vector's sign follows the arrow mode. With Magnitude 10, drawLoadAway false
            // gives -10 and true gives +10. The displayed value is always the unmodified
            // mLoad.Magnitude.
            Double magnitude = -mLoad.Magnitude;

            if (drawLoadAway) magnitude = -magnitude;

            switch (mLoad.Type) {
                // Forces are shown in force units and settlements in small length units, each
                // placed along its translation axis.
                case NodeLoadType.ForceX:
                    toReturn.Add(GetArrowText(GetVector(GlobalDOF.DX, magnitude),
                                              point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.FORCE_UNIT));
                    break;
                case NodeLoadType.SettlementX:
                    toReturn.Add(GetArrowText(GetVector(GlobalDOF.DX, magnitude),
                                              point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.LENGTH_SMALL_UNIT));
                    break;
                case NodeLoadType.ForceY:
                    toReturn.Add(GetArrowText(GetVector(GlobalDOF.DY, magnitude),
                                              point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.FORCE_UNIT));
                    break;
                case NodeLoadType.SettlementY:
                    toReturn.Add(GetArrowText(GetVector(GlobalDOF.DY, magnitude),
                                              point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.LENGTH_SMALL_UNIT));
                    break;
                case NodeLoadType.ForceZ:
                    toReturn.Add(GetArrowText(GetVector(GlobalDOF.DZ, magnitude),
                                              point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.FORCE_UNIT));
                    break;
                case NodeLoadType.SettlementZ:
                    toReturn.Add(GetArrowText(GetVector(GlobalDOF.DZ, magnitude),
                                              point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.LENGTH_SMALL_UNIT));
                    break;
                // Arc labels take only the rotational DOF, not the sign-adjusted magnitude.
                // Moments are shown in moment units and rotations in angle units.
                case NodeLoadType.MomentX:
                    toReturn.Add(GetArcText(GlobalDOF.RX, point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.MOMENT_UNIT));
                    break;
                case NodeLoadType.RotationX:
                    toReturn.Add(GetArcText(GlobalDOF.RX, point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.ANGLE_UNIT));
                    break;
                case NodeLoadType.MomentY:
                    toReturn.Add(GetArcText(GlobalDOF.RY, point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.MOMENT_UNIT));
                    break;
                case NodeLoadType.RotationY:
                    toReturn.Add(GetArcText(GlobalDOF.RY, point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.ANGLE_UNIT));
                    break;
                case NodeLoadType.MomentZ:
                    toReturn.Add(GetArcText(GlobalDOF.RZ, point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.MOMENT_UNIT));
                    break;
                case NodeLoadType.RotationZ:
                    toReturn.Add(GetArcText(GlobalDOF.RZ, point, nodalLoadArrowPixelLength, mLoad.Magnitude, String.Empty, Core.Units.ETUnit.ANGLE_UNIT));
                    break;
            }

            return toReturn;
        }

        /// <summary>
        /// Returns an empty string outside Model view and null when GetLoadingText produced
        /// nothing. Otherwise it returns three lines: the parent case name, the display name of the
        /// type, and the first paragraph of the label.
        /// </summary>
        public override string FlyOverText {
            get {
                if (UI.Graphics.BaseGraphics.ActiveViewType != UI.Graphics.GraphicMode.Model)//Import Wizard Mode
                    return "";

                List<GraphicText> loadingText = new List<GraphicText>();

                loadingText = GetLoadingText();

                string output = null;
                if (loadingText.Count() > 0) {
                    output = "Nodal Load Service Case: " + mLoad.Parent.Name;
                    output += "\n Type: " + NodeLoad.NodeLoadTypeDisplay(mLoad.Type);
                    output += "\n Magnitude: " + loadingText[0].Paragraph[0];
                }
                return output;
            }
        }
    }
}
