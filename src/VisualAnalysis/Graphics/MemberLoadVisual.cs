using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

using Vector3D = System.Windows.Media.Media3D.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using CoreVector3D = IXRARIX.Core.Geometry.Vector3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// Draws a load along a member: one arrow for a point load, a row of arrows between the load's
    /// offsets for a distributed load (their lengths following the magnitudes of a linear load),
    /// double-headed arrows for moments, and only a label for temperature loads; and supplies its
    /// value labels and hover text.
    /// </summary>
    public class MemberLoadVisual : VABaseVisual3D
    {
        #region Fields

        static bool haveStaticObjects = false;

        static Color loadColor, loadSelectionColor, loadHighlightColor;

        public static PreferenceData memberLoadPreferences;

        readonly MemberLoad mLoad;

        #endregion

        #region Constructors and static constructors

        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }

        static MemberLoadVisual()
        {
            memberLoadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor));
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        public static void UpdateStaticObjects()
        {
            haveStaticObjects = true;
            loadColor = VAColors.MemberLoadColorPreference.ColorValue.ToMediaColor();
            loadSelectionColor = VAColors.LoadSelectionColorPreference.ColorValue.ToMediaColor();
            loadHighlightColor = VAColors.LoadHighlightColorPreference.ColorValue.ToMediaColor();
            memberLoadPreferences = new PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor),
                                                       new SolidColorBrush(loadSelectionColor), new SolidColorBrush(loadHighlightColor));
        }

        public MemberLoadVisual(MemberLoad load, GraphicObjectLayer layer)
            : base(load, VisualObjectType.MODEL_OBJECT, layer)
        {
            mLoad = load;
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER);
            pictureViewTransform = lineViewTransform;
        }

        protected override void InitializeClass()
        {
            if (!haveStaticObjects)
                UpdateStaticObjects();
        }

        #endregion

        #region Properties

        protected override PreferenceData Preferences
        {
            get { return memberLoadPreferences; }
        }

        private bool IsTemperature => mLoad.LoadType == MemberLoadType.TempChange || mLoad.LoadType == MemberLoadType.TempGradient;

        private bool IsPoint => mLoad.LoadType == MemberLoadType.SinglePoint;

        /// <summary>
        /// The start and end of the loaded part of the member (the whole member for a full-length
        /// distributed load; start and end coincide for a point load).
        /// </summary>
        private (Point3D Start, Point3D End) LoadedPart
        {
            get
            {
                Member member = mLoad.Member;
                double length = member.Length;
                double r1 = 0, r2 = 1;
                if (IsPoint)
                {
                    r1 = r2 = length > 0 ? mLoad.StartOffset / length : 0;
                }
                else if (!mLoad.IsFullLength && length > 0)
                {
                    r1 = mLoad.StartOffset / length;
                    r2 = mLoad.EndOffset / length;
                }
                var p1 = member.PointAtRatio(Math.Max(0, Math.Min(1, r1)));
                var p2 = member.PointAtRatio(Math.Max(0, Math.Min(1, r2)));
                return (new Point3D(p1.X, p1.Y, p1.Z), new Point3D(p2.X, p2.Y, p2.Z));
            }
        }

        /// <summary>
        /// The unit direction the load acts in: a global axis, or the member's local axis for local
        /// loads (the member axis for axial loads, torsion and axial strain).
        /// </summary>
        private Vector3D LoadDirection
        {
            get
            {
                Member member = mLoad.Member;
                IVector3D v;
                switch (mLoad.Direction)
                {
                    case MemberLoadDirection.ForceGlobalX:
                    case MemberLoadDirection.MomentGlobalX:
                        return new Vector3D(1, 0, 0);
                    case MemberLoadDirection.ForceGlobalY:
                    case MemberLoadDirection.MomentGlobalY:
                        return new Vector3D(0, 1, 0);
                    case MemberLoadDirection.ForceGlobalZ:
                    case MemberLoadDirection.MomentGlobalZ:
                        return new Vector3D(0, 0, 1);
                    case MemberLoadDirection.ShearLocalY:
                    case MemberLoadDirection.MomentLocalY:
                        v = member.LocalY;
                        break;
                    case MemberLoadDirection.ShearLocalZ:
                    case MemberLoadDirection.MomentLocalZ:
                        v = member.LocalZ;
                        break;
                    default:
                        v = member.LocalX;
                        break;
                }
                return new Vector3D(v.X, v.Y, v.Z);
            }
        }

        /// <summary>
        /// The arrow length of a magnitude as a share of the full arrow: its share of the largest
        /// load of its kind in the case when loads are scaled (at least the smallest arrow), else
        /// full; signed like the magnitude.
        /// </summary>
        private double ArrowScale(double magnitude)
        {
            double scale = 1;
            if (VAPreferences.ScaleLoadVisuals.BoolValue)
            {
                double max = ExtremeLoad.Extreme(mLoad);
                if (!DoubleUtility.IsZero(max))
                    scale = Math.Max(smallestArrowLengthScale, Math.Abs(magnitude / max));
            }
            return magnitude < 0 ? -scale : scale;
        }

        #endregion

        #region IUpdatableGraphics Implementation

        protected override void RefreshGeometry()
        {
            lineViewVisuals.Children.Clear();

            if (!IsTemperature && mLoad.Member != null)
            {
                var (start, end) = LoadedPart;
                Vector3D direction = LoadDirection;
                bool drawAway = VAPreferences.DrawLoadsAway.BoolValue;
                if (IsPoint)
                {
                    CreateLinearLineLoad(start, start, true, ArrowScale(mLoad.StartMagnitude), ArrowScale(mLoad.StartMagnitude), direction,
                        ref lineViewVisuals, 1.0, mLoad.IsMoment, drawAway);
                }
                else
                {
                    double endMagnitude = mLoad.LoadType == MemberLoadType.Linear ? mLoad.EndMagnitude : mLoad.StartMagnitude;
                    CreateLinearLineLoad(start, end, true, ArrowScale(mLoad.StartMagnitude), ArrowScale(endMagnitude), direction,
                        ref lineViewVisuals, 1.0, mLoad.IsMoment, drawAway);
                }
            }

            pictureViewVisuals = lineViewVisuals;
            base.RefreshGeometry();
        }

        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            base.SetTransformation(type);
            if (mLoad.Member != null && (type == ETGraphicChangeType.Position || type == ETGraphicChangeType.Everything))
            {
                // The transform pivots on the loaded part's middle, where the labels gather.
                var (start, end) = LoadedPart;
                CurrentTransform.UpdatePosition((start.X + end.X) / 2, (start.Y + end.Y) / 2, (start.Z + end.Z) / 2);
            }
        }

        #endregion

        #region SelectableBaseVisual Implementation

        public override void UpdateSelection()
        {
            base.UpdateSelection();
            // Selection changes the colours, so the geometry is rebuilt.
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
                return new List<GraphicText>();
            }
        }

        /// <summary>
        /// The value labels: one at the start of the load (and one at its end for a linear load
        /// whose end value differs), at the arrows' tails; a temperature load is labelled at the
        /// middle of its part of the member.
        /// </summary>
        private List<GraphicText> LoadText()
        {
            var list = new List<GraphicText>();
            if (mLoad.Member == null)
                return list;

            var (start, end) = LoadedPart;
            ETUnit unit = mLoad.Unit;
            if (IsTemperature)
            {
                var middle = new Point3D((start.X + end.X) / 2, (start.Y + end.Y) / 2, (start.Z + end.Z) / 2);
                string prefix = mLoad.LoadType == MemberLoadType.TempGradient ? "Gradient " : "Temp ";
                list.Add(GetArrowText(mLoad.Member.LocalY, middle, 0, mLoad.StartMagnitude, prefix, unit, true));
                return list;
            }

            Vector3D direction = LoadDirection;
            list.Add(LabelAt(direction, start, mLoad.StartMagnitude, unit));
            if (mLoad.LoadType == MemberLoadType.Linear && !DoubleUtility.Equals(mLoad.StartMagnitude, mLoad.EndMagnitude))
            {
                list.Add(LabelAt(direction, end, mLoad.EndMagnitude, unit));
            }
            return list;
        }

        private GraphicText LabelAt(Vector3D direction, Point3D point, double magnitude, ETUnit unit)
        {
            var dir = new CoreVector3D(direction.X, direction.Y, direction.Z);
            // A negative load turns the arrow; drawing loads toward the member turns it again.
            if (magnitude < 0) dir.ReverseDirection();
            if (!VAPreferences.DrawLoadsAway.BoolValue) dir.ReverseDirection();
            if (mLoad.IsMoment)
            {
                return GetArcText(dir, point, loadArrowPixelLength, magnitude, "", unit);
            }
            return GetArrowText(dir, point, loadArrowPixelLength * Math.Abs(ArrowScale(magnitude)), magnitude, "", unit);
        }

        public override string FlyOverText //must be one line
        {
            get
            {
                if (BaseGraphics.ActiveViewType != GraphicMode.Model)
                    return "";

                string buffer = "Member Load, Service Case: " + mLoad.Parent?.Name;
                buffer += "\n Member: " + mLoad.MemberName;
                buffer += "\n Type: " + mLoad.LoadType;
                buffer += "\n Direction: " + mLoad.Direction;
                buffer += "\n Magnitude: " + Unit.show(mLoad.Unit, mLoad.StartMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                if (mLoad.LoadType == MemberLoadType.Linear)
                {
                    buffer += " --> " + Unit.show(mLoad.Unit, mLoad.EndMagnitude, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                }
                if (!IsPoint && !IsTemperature && !mLoad.IsFullLength)
                {
                    buffer += "\n From " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, mLoad.StartOffset, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)
                        + " to " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, mLoad.EndOffset, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                }
                else if (IsPoint)
                {
                    buffer += "\n At " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, mLoad.StartOffset, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                }
                return buffer;
            }
        }

        #endregion
    }
}
