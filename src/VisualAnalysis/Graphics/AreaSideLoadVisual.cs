/*
 * Draws an area side load as a uniform line load along one side of an area, and supplies its value
 * labels and hover text. All instances share a static size, colours and PreferenceData.
 * UpdateStaticObjects rebuilds them whenever the graphics preferences change, and also on the
 * first InitializeClass while the size is still zero. RefreshGeometry takes the axis from the load
 * type, scales it by the magnitude relative to the extreme load and hands the side to the base
 * class's CreateUniformLineLoad. SetTransformation anchors the visual at the side's midpoint.
 * LoadText repeats the same direction and length logic to place labels, and FlyOverText reuses its
 * first label.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media;

using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.UI.Utilities;
using IXRARIX.UI.Graphics;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

using Data = IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;

using Vector3D = System.Windows.Media.Media3D.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using CoreVector3D = IXRARIX.Core.Geometry.Vector3D;

#endregion

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class AreaSideLoadVisual : VABaseVisual3D
    {
       #region Fields

        /// <summary>
        /// Zero means the static objects have not been read from preferences yet; InitializeClass
        /// tests this value as its lazy-load flag.
        /// </summary>
        static int loadSize = 0;

        /// <summary>
        /// The load being drawn: its Side gives the end points and midpoint, its Type gives the
        /// axis, and its Magnitude gives the sign and the scale.
        /// </summary>
        AreaSideLoad mLoad;

        /// <summary>
        /// Shared by every instance and filled from VAColors only in UpdateStaticObjects.
        /// </summary>
        static Color loadColor, loadSelectionColor, loadHighlightColor;

        /// <summary>
        /// Returned by Preferences and replaced with a new object on each update rather than
        /// changed in place.
        /// </summary>
        public static PreferenceData sideLoadPreferences;

        #endregion

       #region Constructors and static constructors
        /// <summary>
        /// Subscribed once in the static constructor, so one preference change refreshes the shared
        /// state for all instances at once.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }
        //Static constructors
        static AreaSideLoadVisual()
        {
            loadSize = 0;
            // At this point loadColor has not been read from VAColors, so these brushes are
            // placeholders until UpdateStaticObjects replaces the whole object.
            sideLoadPreferences = new PreferenceData(loadSize, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor));
            // The handler is a static method, so the subscription holds no instance alive.
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }
        public static void UpdateStaticObjects()
        {
            loadSize = VAGraphicSizes.AreaSideLoadThickness;
            loadColor = VAColors.AreaSideLoadColorPreference.ColorValue.ToMediaColor();

            loadSelectionColor = VAColors.LoadSelectionColorPreference.ColorValue.ToMediaColor();
            loadHighlightColor = VAColors.LoadHighlightColorPreference.ColorValue.ToMediaColor();

            // The size passed here is the constant 2; loadSize is used elsewhere only as the
            // lazy-load flag.
            sideLoadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor),
                                                       new SolidColorBrush(loadSelectionColor), new SolidColorBrush(loadHighlightColor));
        }
        //Constructors
        public AreaSideLoadVisual(AreaSideLoad load, GraphicObjectLayer layer)
            : base(load, VisualObjectType.MODEL_OBJECT, layer)
        {
            mLoad = load;
            // The two flags are combined as a bitmask, so both transform behaviours apply to this
            // visual.
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER);
            // Both views share the same transform object, so anything set on one applies to the
            // other.
            pictureViewTransform = lineViewTransform;
        }
        //Initialization
        protected override void InitializeClass()
        {
            // Lets the first instance after startup load the shared size and colours if no
            // preference event has done it yet.
            if (loadSize == 0)
                UpdateStaticObjects();
        }


        #endregion

       #region Properties
        /// <summary>
        /// A load counts as visible only when a visible service case is set and that case contains
        /// it; with no visible case the result is false.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                bool visible = false;
                LoadCase loadCase = VAModelFilter.Filter.VisibleServiceCase;
                if(loadCase!=null)
                {
                    visible = loadCase.ContainsLoad(mLoad);
                }
                return visible;
            }
        }
        protected override PreferenceData Preferences
        {
            get { return sideLoadPreferences; }
        }

        #endregion

       #region IUpdatableGraphics Implementation
        
        /// <summary>
        /// Rebuilds the arrows from scratch each time, so the children are cleared first to avoid
        /// drawing duplicates.
        /// </summary>
        protected override void RefreshGeometry()
        {
            lineViewVisuals.Children.Clear();

            Point3D startPoint = new Point3D(mLoad.Side.StartPoint.X, mLoad.Side.StartPoint.Y, mLoad.Side.StartPoint.Z);
            Point3D endPoint = new Point3D(mLoad.Side.EndPoint.X, mLoad.Side.EndPoint.Y, mLoad.Side.EndPoint.Z);

            // A unit global axis chosen by load type, not by the side's geometry.
            Vector3D loadDirection=LoadDirection;   
            //scaleing arrow depending on power of the load compared to the maximums
            double scale = Math.Max(smallestArrowLengthScale, ArrowScale()) * Math.Sign(mLoad.Magnitude);

            // A negative moment or rotation gets both a negated scale (via Math.Sign) and a
            // negated direction; forces rely on the signed scale alone. For example, Magnitude -5
            // gives scale = -max(floor, ArrowScale()), and a zero magnitude gives a scale of 0.
            bool isMoment = mLoad.IsMoment || mLoad.IsRotation;
            //changing load direction if the load is negative
            if (isMoment && mLoad.Magnitude < 0)
                loadDirection = -loadDirection; //vice versa for moments
            // lineViewVisuals is passed by ref, so the callee may replace the group it draws into.
            CreateUniformLineLoad(startPoint, endPoint, true, false, loadDirection, ref lineViewVisuals, scale, isMoment, null, true);

            //finalize
            pictureViewVisuals = lineViewVisuals;
            // Called after pictureViewVisuals is pointed at the same group, so the base class
            // finishes both views from one set of children.
            base.RefreshGeometry();
        }
        /// <summary>
        /// Returns |magnitude| divided by the extreme load of its kind, but only for forces with
        /// load scaling switched on; otherwise it returns 1. For example, magnitude -5 against an
        /// extreme of 20 gives 0.25. A zero extreme also returns 1 instead of dividing by zero.
        /// </summary>
        private double ArrowScale()
        {
            if (mLoad.IsForce && VAPreferences.ScaleLoadVisuals.BoolValue)
            {
                double max = ExtremeLoad.Extreme(mLoad);
                if (!DoubleUtility.IsZero(max))
                    return Math.Abs(mLoad.Magnitude / max);
            }
            return 1;
        }
        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            base.SetTransformation(type);
            if (type == ETGraphicChangeType.Position || type == ETGraphicChangeType.Everything)
            {
                // Only Position and Everything changes move the anchor; other change types keep
                // the current position at the side's midpoint.
                CurrentTransform.UpdatePosition(mLoad.Side.MidPoint().X, mLoad.Side.MidPoint().Y, mLoad.Side.MidPoint().Z);
            }
        }

        #endregion

       #region SelectableBaseVisual Implementation

        public override void UpdateSelection()
        {
            base.UpdateSelection();
            // Geometry is rebuilt after the base selection update so that the drawn arrows match
            // the new selection state.
            RefreshGeometry();
        }
        #endregion

       #region Text Implementation

        public override List<GraphicText> Text
        {
            get
            {
                if (VAModelFilter.Filter.ShowLoadValues)
                {
                    return LoadText();
                }
                // When load values are hidden, a fresh empty list is returned, so callers never
                // receive null.
                return new List<GraphicText>();
            }
        }

        private List<GraphicText> LoadText()
        {
            List<GraphicText> list = new List<GraphicText>();

            Point3D midPoint = new Point3D(mLoad.Side.MidPoint().X, mLoad.Side.MidPoint().Y, mLoad.Side.MidPoint().Z);
            CoreVector3D dir = new CoreVector3D(LoadDirection.X, LoadDirection.Y, LoadDirection.Z);
            // The label distance follows the force arrow length, so a force scaled to 0.25 puts
            // its label at a quarter of loadArrowPixelLength.
            double length = loadArrowPixelLength * ArrowScale();
            if (mLoad.Magnitude < 0) dir.ReverseDirection();
            // The direction is reversed once for a negative magnitude and once more when loads are
            // drawn toward the side. For example, magnitude -3 with DrawLoadsAway off flips twice,
            // which restores the axis direction.
            if (!VAPreferences.DrawLoadsAway.BoolValue) dir.ReverseDirection();

            // Force and settlement types get an arrow label along dir. Moment and rotation types
            // get an arc label about a fixed global axis at the unscaled pixel length, ignoring
            // dir. A type not listed leaves the list empty.
            switch (mLoad.Type)
            {
                case NodeLoadType.ForceX:
                    list.Add(GetArrowText(dir, midPoint, length, mLoad.Magnitude, "", ETUnit.FORCE_UNIT));
                    break;
                case NodeLoadType.SettlementX:
                    list.Add(GetArrowText(dir, midPoint, length, mLoad.Magnitude, "", ETUnit.LENGTH_SMALL_UNIT));
                    break;
                case NodeLoadType.ForceY:
                    list.Add(GetArrowText(dir, midPoint, length, mLoad.Magnitude, "", ETUnit.FORCE_UNIT));
                    break;
                case NodeLoadType.SettlementY:
                    list.Add(GetArrowText(dir, midPoint, length, mLoad.Magnitude, "", ETUnit.LENGTH_SMALL_UNIT));
                    break;
                case NodeLoadType.ForceZ:
                    list.Add(GetArrowText(dir, midPoint, length, mLoad.Magnitude, "", ETUnit.FORCE_UNIT));
                    break;
                case NodeLoadType.SettlementZ:
                    list.Add(GetArrowText(dir, midPoint, length, mLoad.Magnitude, "", ETUnit.LENGTH_SMALL_UNIT));
                    break;
                case NodeLoadType.MomentX:
                    list.Add(GetArcText(GlobalDOF.RX, midPoint, loadArrowPixelLength, mLoad.Magnitude,"", ETUnit.MOMENT_UNIT));
                    break;
                case NodeLoadType.RotationX:
                    list.Add(GetArcText(GlobalDOF.RX, midPoint, loadArrowPixelLength, mLoad.Magnitude, "", ETUnit.ANGLE_UNIT));
                    break;
                case NodeLoadType.MomentY:
                    list.Add(GetArcText(GlobalDOF.RY, midPoint, loadArrowPixelLength, mLoad.Magnitude, "", ETUnit.MOMENT_UNIT));
                    break;
                 case NodeLoadType.RotationY:
                    list.Add(GetArcText(GlobalDOF.RY, midPoint, loadArrowPixelLength, mLoad.Magnitude, "", ETUnit.ANGLE_UNIT));
                    break;
                case NodeLoadType.MomentZ:
                    list.Add(GetArcText(GlobalDOF.RZ, midPoint, loadArrowPixelLength, mLoad.Magnitude, "", ETUnit.MOMENT_UNIT));
                    break;
                case NodeLoadType.RotationZ:
                    list.Add(GetArcText(GlobalDOF.RZ, midPoint, loadArrowPixelLength, mLoad.Magnitude, "", ETUnit.ANGLE_UNIT));
                    break;
            }
            return list;
        }

        #endregion
       
        #region Helper methods
        /// <summary>
        /// Moments, settlements and rotations share the axis of their force counterpart; a type not
        /// listed yields the zero vector.
        /// </summary>
        private Vector3D LoadDirection
        {
            get
            {
                Vector3D dir = new Vector3D();
                switch (mLoad.Type)
                {
                    case NodeLoadType.ForceX:
                    case NodeLoadType.MomentX:
                    case NodeLoadType.SettlementX:
                    case NodeLoadType.RotationX:
                        dir = new Vector3D(1, 0, 0);
                        break;
                    case NodeLoadType.ForceY:
                    case NodeLoadType.MomentY:
                    case NodeLoadType.SettlementY:
                    case NodeLoadType.RotationY:
                        dir = new Vector3D(0, 1, 0);
                        break;
                    case NodeLoadType.ForceZ:
                    case NodeLoadType.MomentZ:
                    case NodeLoadType.SettlementZ:
                    case NodeLoadType.RotationZ:
                        dir = new Vector3D(0, 0, 1);
                        break;
                }
                return dir;
            }
        }
        public override string FlyOverText //must be one line
        {
            get
            {
                // Hover text is produced only in the model view; every other view gets an empty
                // string.
                if ((BaseGraphics.ActiveViewType != GraphicMode.Model))
                    return "";

                // The load's Parent is what the text reports as its service case.
                string buffer = "Area Side Load, Service Case: " + mLoad.Parent.Name;

                CoreVector3D direction = new CoreVector3D(LoadDirection.X, LoadDirection.Y, LoadDirection.Z);
                List<GraphicText> load = LoadText();
                if (load.Count > 0)
                {
                    // Uses the first paragraph of the first label as the magnitude, so no
                    // magnitude line appears for a type that LoadText does not label.
                    buffer += "\n Magnitude: " + load[0].Paragraph[0];
                }

                // Built from LoadDirection before any sign flip, so a negative load reports the
                // same direction as a positive one.
                buffer += "\n Direction: " + direction.Direction().PrintDirection();
                return buffer;
            }
        }
        #endregion
    }
}
