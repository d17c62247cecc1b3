/*
 * Draws a moving-load case as 3D glyphs on every member it loads: one arrow and one sphere per
 * truck axle along the member, small spheres as an ellipsis where axles run past the member end,
 * and an optional uniform lane load. The sphere meshes, wheel size, colors and preference brushes
 * are static and shared by all instances. They are rebuilt when the graphics preferences change,
 * or lazily on first use through InitializeClass or Preferences. RefreshGeometry, Text and
 * FlyOverText all read the same case, and GetOffsets and LoadDirection place glyphs and labels at
 * the same displaced positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.FEA.Load;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Management;

using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;


namespace IXRARIX.VisualAnalysis.Graphics
{
    public class MovingLoadVisual : VABaseVisual3D
    {
        /// <summary>
        /// Radius of the wheel sphere, and twice its value is the distance from the member to the
        /// arrow origin; set only by UpdateStaticObjects.
        /// </summary>
        public static int wheelSize;
        public static Color loadColor;
        public static Color loadSelectionColor;
        public static Color loadHighlightColor;
        MovingLoadCase mLoad = null;

        public static BaseVisual3D.PreferenceData loadPreferences;

        private static Geometry3D mSphere         = null;
        private static Geometry3D mEllipsis       = null;

        static MovingLoadVisual()
        {
            // The color fields still hold their default values at this point, so these brushes are
            // replaced once UpdateStaticObjects runs.
            loadPreferences = new BaseVisual3D.PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor), new SolidColorBrush(loadSelectionColor), new SolidColorBrush(loadHighlightColor));
            // Leaving the meshes null makes the first InitializeClass or Preferences call build
            // them from the current preferences.
            mSphere   = null;
            mEllipsis = null;
            // The handler is static, so one subscription serves every instance for the life of the
            // type.
            BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
        }

        private static void OnPreferencesChange(Object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }
        
        /// <summary>
        /// Re-reads size and colors from the preference stores, then rebuilds the brushes and both
        /// meshes, because the meshes are sized from wheelSize.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            wheelSize = VAGraphicSizes.MovingLoadWheelSize;
            loadColor = VAColors.MovingLoadColorPreference.ColorValue.ToMediaColor();
            loadSelectionColor = VAColors.MovingLoadSelectionColorPreference.ColorValue.ToMediaColor();
            loadHighlightColor = VAColors.MovingLoadHighlightColorPreference.ColorValue.ToMediaColor();

            loadPreferences = new BaseVisual3D.PreferenceData(2, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor), new SolidColorBrush(loadSelectionColor), new SolidColorBrush(loadHighlightColor));
            Ab3d.Meshes.SphereMesh3D SphereMesh3D = new Ab3d.Meshes.SphereMesh3D(new Point3D(0, 0, 0), wheelSize, 8);
            mSphere = SphereMesh3D.Geometry;
            // Frozen geometry is read-only and can be shared by the GeometryModel3D objects of
            // every instance.
            mSphere.Freeze();

            // Integer division halves the radius, e.g. wheelSize 5 gives ellipsis spheres of
            // radius 2, with fewer segments than the wheel sphere.
            Ab3d.Meshes.SphereMesh3D smallSphereMesh3D = new Ab3d.Meshes.SphereMesh3D(new Point3D(0, 0, 0), wheelSize / 2, 6);
            mEllipsis = smallSphereMesh3D.Geometry;
            mEllipsis.Freeze();
        }
        
        public MovingLoadVisual(MovingLoadCase load, GraphicObjectLayer layer) : base(load, VisualObjectType.MODEL_OBJECT, layer)
        {
            mLoad = load;
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM);
            // The picture view shares the same transform object as the line view.
            pictureViewTransform = lineViewTransform;
        }

        protected override void InitializeClass()
        {
            // Builds the shared meshes the first time any instance is initialized, if the
            // preference event has not done so yet.
            if (mSphere == null)
                UpdateStaticObjects();
        }


        protected override BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                // Also guards here, since the preferences may be requested before InitializeClass
                // has built the meshes.
                if (mSphere == null)
                    UpdateStaticObjects();
                return loadPreferences;
            }
        }
        
        /// <summary>
        /// Rebuilds all glyphs in the line-view collection, and the picture view then uses that
        /// same collection.
        /// </summary>
        protected override void RefreshGeometry()
        {
            // Without a truck there is nothing to place, and the previously drawn children are
            // left as they are.
            if (mLoad.Truck == null)
                return;

            // Clearing old transforms and children first keeps repeated refreshes from stacking
            // duplicate glyphs.
            ClearPixelTransformations();
            lineViewVisuals.Children.Clear();

            foreach (Member member in mLoad.MovingLoadMembers)
            {
                double ofX, ofY, ofZ;
                GetOffsets(member, out ofX, out ofY, out ofZ);

                Vector3D dir = LoadDirection(member);
                var end = member.PointAtRatio(0.5);
                Point3D start;
                // Centers the truck on the member: length 20 and axle-load length 10 give offset
                // 5, so axles at 0, 4 and 10 land at ratios 0.25, 0.45 and 0.75.
                double offset = (member.Length - mLoad.Truck.AxleLoadLength) / 2;
                double lastPos = 0;

                // When the truck is longer than the member, the first axle starts at a tenth of
                // the member instead.
                if (offset < 0)
                    offset =  member.Length / 10;

                for (int i = 0; i < mLoad.Truck.AxleCount; i++)
                {
                    FEAAxleLoad axle = mLoad.Truck.AxleLoads[i];
                    // Example: length 20, axle-load length 30 gives offset 2, and an axle at
                    // offset 25 reaches ratio 1.35, which triggers the ellipsis branch.
                    double ratio = (offset + axle.Offset) / member.Length;

                    // From the first axle past the member end, three small spheres are drawn at
                    // 0.05 steps after the last drawn axle, and the outer break ends axle drawing
                    // for this member.
                    if (ratio >= 1)
                    {
                       // draw ellipsis poiters
                       for (int j = 0; j < 3; j++)
                       {
                           end = member.PointAtRatio(lastPos + 0.05);
                           start = new Point3D(end.X + ofX + wheelSize * dir.X, end.Y + ofY + wheelSize * dir.Y, end.Z + ofZ + wheelSize * dir.Z);
                           var geom = new GeometryModel3D();
                           geom.Material = Material;
                           geom.Geometry = mEllipsis;
                           CreateUnitArrowTransform(geom, start, dir);
                           lineViewVisuals.Children.Add(geom);

                           lastPos += 0.05;
                           if (lastPos > 1)
                               break;
                       }
                       break;
                    }
                   
                    // Remembers where this axle sits so an ellipsis can start just beyond it.
                    lastPos = ratio;
                    end = member.PointAtRatio(ratio);
                    // The arrow origin lies two wheel sizes out along the load direction, and the
                    // sphere drawn below sits at one wheel size.
                    start = new Point3D(end.X + ofX + wheelSize * 2 * dir.X, end.Y + ofY + wheelSize * 2 * dir.Y, end.Z + ofZ + wheelSize * 2 * dir.Z);
                    var arrow_geom = new GeometryModel3D();

                    // Zero or negative magnitudes both use the negative arrow.
                    if (axle.Magnitude > 0)
                        arrow_geom.Geometry = PosLoadArrow;
                    else
                        arrow_geom.Geometry = NegLoadArrow;
                    CreateUnitArrowTransform(arrow_geom, start, dir, IsMoment);
                    arrow_geom.Material = Material;
                    lineViewVisuals.Children.Add(arrow_geom);

                    var geom2 = new GeometryModel3D();
                    start = new Point3D(end.X + ofX + wheelSize * dir.X, end.Y + ofY + wheelSize * dir.Y, end.Z + ofZ + wheelSize * dir.Z);
                    geom2.Material = Material;
                    geom2.Geometry = mSphere;
                    CreateUnitArrowTransform(geom2, start, dir);
                    lineViewVisuals.Children.Add(geom2);
                }

                // draw lane load
                if (IXRARIX.Core.Utility.DoubleUtility.NotZero(mLoad.Truck.LaneLoad))
                {
                    // The lane load spans 10% to 90% of the member with the same offsets but no
                    // wheel-size shift; its sign selects the negative flag.
                    end = member.PointAtRatio(0.1);
                    start = new Point3D(end.X + ofX, end.Y + ofY, end.Z + ofZ);
                    var endPoint = member.PointAtRatio(0.9);
                    var stopPoint = new Point3D(endPoint.X + ofX, endPoint.Y + ofY, endPoint.Z + ofZ);

                    CreateUniformLineLoad(start, stopPoint, true, mLoad.Truck.LaneLoad < 0, dir, ref lineViewVisuals, 1.0, IsMoment);
                }
            }
            // Both views reference one collection, so later changes to it show in both.
            pictureViewVisuals = lineViewVisuals;
            // Runs after the children are built so the base class works on the new geometry.
            base.RefreshGeometry();
        }

        /// <summary>
        /// Sums two displacements so glyphs sit beside the drawn member: a section-size shift in
        /// high-quality drawing, plus centerline offsets from the project criteria.
        /// </summary>
        private void GetOffsets(Member member, out double ofX, out double ofY, out double ofZ)
        {
            ofX = ofY = ofZ = 0;

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.HIGH_QUALITY)
            {
                // The longest outline side is the shift distance, e.g. ForceGlobalY with a longest
                // side of 0.3 gives ofY = 0.3.
                var longSide = member.Section.DrawingGeometry.OutlinePolygon(0).LongestSide;
                // Only shear and global force directions get this shift; axial, torsion and moment
                // directions keep zero here.
                switch (mLoad.Direction)
                {
                    case MemberLoadDirection.ShearLocalY: 
                        ofX = member.LocalY.X * longSide;
                        ofY = member.LocalY.Y * longSide;
                        ofZ = member.LocalY.Z * longSide;
                        break;

                    case MemberLoadDirection.ShearLocalZ:
                        ofX = member.LocalZ.X * longSide;
                        ofY = member.LocalZ.Y * longSide;
                        ofZ = member.LocalZ.Z * longSide;
                        break;

                    case MemberLoadDirection.ForceGlobalX: ofX = longSide; break;
                    case MemberLoadDirection.ForceGlobalY: ofY = longSide; break;
                    case MemberLoadDirection.ForceGlobalZ: ofZ = longSide; break;
                }
            }

            double deltaH = 0;
            double deltaV = 0;

            // The horizontal offset moves along LocalY and the vertical one along LocalZ, each
            // added only when non-zero.
            member.GetCenterlineOffsets(Controller.Project.Criteria.BeamTopAtNodes, Controller.Project.Criteria.IgnoreOffsets, Controller.Project.Criteria.VerticalDirection, out deltaH, out deltaV);

            if (!DoubleUtility.IsZero(deltaH))
            {
                ofX += member.LocalY.X * deltaH;
                ofY += member.LocalY.Y * deltaH;
                ofZ += member.LocalY.Z * deltaH;
            }

            if (!DoubleUtility.IsZero(deltaV))
            {
                ofX += member.LocalZ.X * deltaV;
                ofY += member.LocalZ.Y * deltaV;
                ofZ += member.LocalZ.Z * deltaV;
            }
        }

        /// <summary>
        /// Does nothing here: placement comes entirely from RefreshGeometry and the per-glyph
        /// transforms.
        /// </summary>
        protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
        { }

        /// <summary>
        /// True for the three global moments, the two local moments and torsion; passed to the
        /// arrow and line-load builders.
        /// </summary>
        private bool IsMoment
        {
            get
            {
                if (mLoad.Direction == MemberLoadDirection.MomentGlobalX || mLoad.Direction == MemberLoadDirection.MomentGlobalY || mLoad.Direction == MemberLoadDirection.MomentGlobalZ ||
                    mLoad.Direction == MemberLoadDirection.MomentLocalY || mLoad.Direction == MemberLoadDirection.MomentLocalZ || mLoad.Direction == MemberLoadDirection.Torsion)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Maps the load direction to a vector: global axes for global forces and moments, the
        /// member's local axes otherwise, and axial and torsion along LocalX.
        /// </summary>
        private Vector3D LoadDirection(Member member)
        {
            // Any direction not listed in the switch returns this zero vector.
            Vector3D dir = new Vector3D();

            switch (mLoad.Direction)
            { 
                case MemberLoadDirection.AxialForce:
                case MemberLoadDirection.Torsion:
                    dir = new Vector3D(member.LocalX.X, member.LocalX.Y, member.LocalX.Z);
                    break;
                case MemberLoadDirection.ForceGlobalX:
                case MemberLoadDirection.MomentGlobalX:
                    dir = new Vector3D(1, 0, 0);
                    break;
                case MemberLoadDirection.ForceGlobalY:
                case MemberLoadDirection.MomentGlobalY:
                    dir = new Vector3D(0, 1, 0);
                    break;
                case MemberLoadDirection.ForceGlobalZ:
                case MemberLoadDirection.MomentGlobalZ:
                    dir = new Vector3D(0, 0, 1);
                    break;
                case MemberLoadDirection.ShearLocalY:
                case MemberLoadDirection.MomentLocalY:
                    dir = new Vector3D(member.LocalY.X, member.LocalY.Y, member.LocalY.Z);
                    break;
                case MemberLoadDirection.ShearLocalZ:
                case MemberLoadDirection.MomentLocalZ:
                    dir = new Vector3D(member.LocalZ.X, member.LocalZ.Y, member.LocalZ.Z);
                    break;
            }

            return dir;
        }

        /// <summary>
        /// Builds one label per loaded member, only in model view and only when load values are
        /// shown; each label uses the case's Information text.
        /// </summary>
        public override List<GraphicText> Text
        {
            get
            {
                List<GraphicText> text = new List<GraphicText>();

                if (BaseGraphics.ActiveViewType != GraphicMode.Model)
                    return text;

                if (VAModelFilter.Filter.ShowLoadValues)
                {
                    foreach (Member member in mLoad.MovingLoadMembers)
                    { 
                        string loadText = mLoad.Information;

                        if (loadText.Length > 0)
                        {
                            // Long text is split before the first space in its second half: "HS20
                            // Truck Load" (15 chars) takes Substring(7) = "uck Load", finds the
                            // space at 3, and inserts at 15 - 8 + 3 = 10, giving "HS20 Truck\n
                            // Load".
                            if (loadText.Length > 10)
                            {
                                string subString = loadText.Substring(loadText.Length / 2);
                                int pos          = subString.IndexOf(' ');

                                // Without a space in the second half, the text stays on one line.
                                if (pos >= 0)
                                {
                                    int insertPosition = loadText.Length - subString.Length + pos;
                                    loadText = loadText.Insert(insertPosition, "\n");
                                }
                            }
                            // draw text
                            IVector3D _startPoint = member.LocalX;
                            // Force directions get an arrow label with force units; every other
                            // direction gets an arc label with moment units.
                            bool _isForce = mLoad.Direction == MemberLoadDirection.AxialForce || mLoad.Direction == MemberLoadDirection.ForceGlobalX ||
                                            mLoad.Direction == MemberLoadDirection.ForceGlobalY || mLoad.Direction == MemberLoadDirection.ForceGlobalZ ||
                                            mLoad.Direction == MemberLoadDirection.ShearLocalY || mLoad.Direction == MemberLoadDirection.ShearLocalZ;
                            double ofX;
                            double ofY;
                            double ofZ;
                            GetOffsets(member, out ofX, out ofY, out ofZ);

                            // The label anchor sits past the arrow tip: the member midpoint plus
                            // the GetOffsets shift, then along the load direction by the arrow
                            // length plus 3.1 text heights in pixels.
                            double textHeight = 3.1 * BaseVisual3D.TextHeight * BaseGraphics.PixelSize;
                            Vector3D dir = LoadDirection(member);
                            var startPoint = member.PointAtRatio(0.5);
                            Point3D helpPoint = new Point3D(startPoint.X + ofX + dir.X * (BaseVisual3D.loadArrowPixelLength + textHeight), startPoint.Y + ofY + dir.Y * (BaseVisual3D.loadArrowPixelLength + textHeight), startPoint.Z + ofZ + dir.Z * (BaseVisual3D.loadArrowPixelLength + textHeight));

                            if (_isForce)
                            {
                                text.Add(GetArrowText(_startPoint,
                                                      helpPoint,
                                                      BaseVisual3D.loadArrowPixelLength,
                                                      null,
                                                      loadText,
                                                      ETUnit.FORCE_UNIT));
                            }
                            else
                            {
                                text.Add(GetArcText(_startPoint,
                                                    helpPoint, 
                                                    BaseVisual3D.loadArrowPixelLength,
                                                    null,
                                                    loadText,
                                                    ETUnit.MOMENT_UNIT));
                            }
                        }
                    }
                }
                return text;
            }
        }
        /// <summary>
        /// Empty outside model view; otherwise shows the case name and member count, plus truck
        /// name, axle count and lane load formatted as a linear force when a truck is set.
        /// </summary>
        override public string FlyOverText
        {
            get
            {
                if (BaseGraphics.ActiveViewType != GraphicMode.Model)
                {
                    return "";
                }
                // Like RefreshGeometry, a missing truck is treated as a normal state.
                if (mLoad.Truck == null)
                    return "Moving Load For: " + mLoad.Name +
                           "\n Loaded Members: " + mLoad.MovingLoadMembers.Count().ToString();
                return "Moving Load For: " + mLoad.Name + 
                       "\n Loaded Members: " + mLoad.MovingLoadMembers.Count().ToString() + 
                       "\n Truck: " + mLoad.Truck.Name + 
                       "\n Axles: " + mLoad.Truck.AxleCount.ToString() +
                       "\n Lane Load: " + Unit.show(ETUnit.LINEAR_FORCE_UNIT, mLoad.Truck.LaneLoad);
            }
        }
    }
}
