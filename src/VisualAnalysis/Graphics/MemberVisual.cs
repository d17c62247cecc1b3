/*
 * Draws a structural member in a 3D analysis view, either as a plain line or as an extruded
 * cross-section with a thin helper wireframe, depending on the layer's drawing quality and on
 * whether the member is a rigid link. Colors, line size and one shared preference object are
 * static; they are rebuilt from user preferences whenever those change, and the shared identity
 * transform doubles as the marker that they have been built. RefreshGeometry and SetTransformation
 * build or reposition the geometry, while SetMaterial and UpdateSelection recolor it. Both paths
 * also attach the end-release, end-zone and local-axis child visuals according to the model filter
 * and the member's selection. Label text and hover text are assembled from the member properties
 * that the filter asks for.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

using Ab3d.Cameras;

using Ab3d.DirectX;
using Ab3d.Visuals;

using IXRARIX.Data;
using IXRARIX.Core.Utility;

using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Data.Structure;

using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;

using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

using IXRARIX.FEA.Model;


namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// Visual for a single member; it keeps the member, its layer and lazily created child visuals
    /// for releases, end zones and local axes, and switches between line and cross-section
    /// rendering as the drawing quality changes.
    /// </summary>
    public class MemberVisual : VABaseVisual3D
    {
        #region Static Variables

        //stati colors
        public static int memberSize;
        /// <summary>
        /// Base member color from preferences; also the source of the translucent hazyColor, so
        /// both are refreshed together in UpdateStaticObjects.
        /// </summary>
        public static System.Windows.Media.Color memberColor;
        public static System.Windows.Media.Color hazyColor;     // Background selection color

        /// <summary>
        /// Color used for rigid links in every drawing mode, in place of the material or selection
        /// color.
        /// </summary>
        public static System.Windows.Media.Color rigidLinkColor;

        /// <summary>
        /// Wireframe color for the facet view; hazyWireframeColor is derived from it.
        /// </summary>
        public static System.Windows.Media.Color wireframeColor = System.Windows.Media.Colors.Black;
        /// <summary>
        /// Same RGB as wireframeColor at alpha 75 of 255, used in the non-facet picture mode and
        /// for unselected members in highlight mode.
        /// </summary>
        public static System.Windows.Media.Color hazyWireframeColor;

        #endregion //Static Variables

        #region Instance Variables

        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        protected Vector3D extrudeVector;

        /// <summary>
        /// Local axis triad, built on first request by GetLocalAxes and discarded by Update, by
        /// RemoveLocalAxes when the member is not visible, or when its bounds turn NaN.
        /// </summary>
        protected CoordinateAxisSystem mLocalAxis;

        // Special rigid link brush,  time for lots of flyweight objects
        protected static System.Windows.Media.SolidColorBrush mRigidLinkBrush = null;

        /// <summary>
        /// The member this visual draws; every geometry, color and text decision reads from it.
        /// </summary>
        protected IXRARIX.VisualAnalysis.Data.Structure.Member mMember;

        // Common visual transform for any member
        private static IXRARIX.UI.Graphics.VisualTransform IdentityTransform = null;

        /// <summary>
        /// One preference object shared by all members; the Preferences getter rewrites its brushes
        /// for the member asking, and UpdateStaticObjects replaces it with one built from current
        /// sizes and colors.
        /// </summary>
        public static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData memberPreferences
            = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(
            (double)memberSize, System.Windows.Media.Brushes.DimGray,
            new System.Windows.Media.SolidColorBrush(memberColor), 0.8);

        /// <summary>
        /// Created lazily by UpdateEndReleasesAndZones or HandleEndReleasesOnSelection, and only
        /// when the member has releases.
        /// </summary>
        private MemberReleaseVisual mReleases = null;
        /// <summary>
        /// Created lazily when either end zone is not rigid; it is updated but never removed by
        /// this class.
        /// </summary>
        private MemberEndVisual mEndVisuals = null;
        /// <summary>
        /// Supplies the ReleaseGroup and EndZoneGroup handed to the child visuals.
        /// </summary>
        private MemberLayer mLayer;

        #endregion //Instance Variables

        #region Constructor


        /// <summary>
        /// Runs once per process, so the preference subscription below is made only once however
        /// many members are drawn.
        /// </summary>
        static MemberVisual()
        {
            // Hooks the global preference-change event so that the static colors and sizes below
            // follow the user's settings.
            IXRARIX.UI.Graphics.BaseGraphics.PreferencesChangedEvent += new System.EventHandler(OnPreferencesChange);
        }

        /// <summary>
        /// Static handler: any preference change rebuilds all shared colors, brushes and the
        /// identity transform at once.
        /// </summary>
        private static void OnPreferencesChange(object sender, System.EventArgs args)
        {
            // Colors are recalculated even if only an unrelated preference changed.
            UpdateStaticObjects();
        }

        /// <summary>
        /// Rebuilds every static color, brush, size and the shared identity transform from the
        /// current preferences; existing members pick up the new values the next time they recolor
        /// or read Preferences.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            memberSize = IXRARIX.VisualAnalysis.Management.VAGraphicSizes.MemberThickness;
            memberColor = ColorUtility.ToMediaColor(IXRARIX.VisualAnalysis.Data.VAColors.MemberColorPreference.ColorValue);
            // Alpha 75 makes the member color roughly 29 percent opaque while keeping its RGB, so
            // unselected or transparent-mode members fade into the background.
            hazyColor = System.Windows.Media.Color.FromArgb(75, memberColor.R, memberColor.G, memberColor.B);
            rigidLinkColor = ColorUtility.ToMediaColor(IXRARIX.VisualAnalysis.Data.VAColors.RigidLinkColorPreference.ColorValue);
            // One brush instance is shared by all rigid links, so comparing or reusing it costs no
            // new allocation per member.
            mRigidLinkBrush = new System.Windows.Media.SolidColorBrush(rigidLinkColor);
            hazyWireframeColor = System.Windows.Media.Color.FromArgb(75, wireframeColor.R, wireframeColor.G, wireframeColor.B);
            // Replaces the shared preference object, so brushes assigned into the old one by the
            // Preferences getter are dropped and rebuilt on the next read.
            memberPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData((double)memberSize, System.Windows.Media.Brushes.DimGray,
                                                        new System.Windows.Media.SolidColorBrush(memberColor), 1.0);

            // A fresh transform is created last; because InitializeClass and Preferences test it
            // for null, its presence means every static above has been set.
            IdentityTransform = new VisualTransform();
        }

        /// <summary>
        /// Creates the visual for a member on a layer; the line visual is built here, while
        /// cross-section geometry waits for RefreshGeometry or SetTransformation.
        /// </summary>
        public MemberVisual(IXRARIX.VisualAnalysis.Data.Structure.Member m,
            IXRARIX.UI.Graphics.BaseVisual3D.VisualObjectType type,
            MemberLayer myLayer)
            : base(m, type, myLayer)
        {
            // Must be set before the line visual is created, because LineMemberColor reads the
            // member to pick its color.
            mMember = m;
            mLayer = myLayer;
            // The line starts at the current static thickness and at the color chosen by
            // LineMemberColor for this member's state.
            mLineVisual = new IXRARIX.UI.Graphics.BaseLineVisual3D(this) { LineThickness = memberSize, LineColor = LineMemberColor };
        }

        #endregion //Constructor

        #region Class Methods

        /// <summary>
        /// Builds the static colors on the first use of the class when no preference-change event
        /// has fired yet.
        /// </summary>
        protected override void InitializeClass()
        {
            if (IdentityTransform == null)
            {
                UpdateStaticObjects();
            }
        }

        #endregion //Class Methods

        #region Instance Methods

        /// <summary>
        /// All pertinent data needed to set material fields
        /// </summary>
        protected override IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData Preferences
        {
            // Rewrites the shared memberPreferences for this member and returns it, so the result
            // is only valid until another member reads the property.
            get
            {
                // are my objects still valid? (could have changed at prefs)
                if (IdentityTransform == null)
                {
                    // Recovers if the statics were never built; without this the brush comparisons
                    // below would run on default values.
                    UpdateStaticObjects();
                }
                if (mMember != null)
                {
                    // Rigid links use the single rigid-link brush for normal, material and line
                    // drawing.
                    if (mMember.IsARigidLink)
                    {
                        memberPreferences.NormalBrush = mRigidLinkBrush;
                        memberPreferences.MaterialBrush = mRigidLinkBrush;
                        memberPreferences.LineBrush = mRigidLinkBrush;
                    }
                    else
                    {
                        System.Windows.Media.Color std;
                        // In facet view the member shows its material's color; in other modes
                        // memberColor is only kept for comparison.
                        if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.FACET_VIEW_QUALITY)
                        {
                            std = ColorUtility.ToMediaColor(mMember.Material.Color);
                        }
                        else
                        {
                            std = memberColor; // Actually not used in drawing but this value is cached for comparison.
                        }
                        // A new brush is created only when the color differs from the cached one,
                        // so members of the same color reuse the same brush instance.
                        if (std != memberPreferences.NormalBrush.Color)
                        {
                            memberPreferences.NormalBrush = new System.Windows.Media.SolidColorBrush(std);
                            memberPreferences.LineBrush = memberPreferences.NormalBrush;
                        }
                        // The material brush always comes from the material color, but it is
                        // rebuilt whenever that differs from std, which in non-facet modes is
                        // memberColor.
                        if ((memberPreferences.MaterialBrush == null) || (std != memberPreferences.MaterialBrush.Color))
                        {
                            memberPreferences.MaterialBrush = new System.Windows.Media.SolidColorBrush(ColorUtility.ToMediaColor(mMember.Material.Color));
                        }
                    }
                }
                return memberPreferences;
            }
        }


        /// <summary>
        /// Picks the line color by priority: transparent modes give hazyColor, then rigid links get
        /// rigidLinkColor, then the selection and highlight state choose among hazy, drawing-brush
        /// and selected colors.
        /// </summary>
        private System.Windows.Media.Color LineMemberColor
        {
            get
            {
                if (mMember == null)
                {
                    return memberColor;
                }
                else
                {
                    // Transparent modes win over every other state, including rigid link and
                    // selection.
                    if (DrawingQuality == IXRARIX.UI.Graphics.GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY ||
                        DrawingQuality == IXRARIX.UI.Graphics.GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY)
                    {
                        return (hazyColor);
                    }
                    if (mMember.IsARigidLink)
                    {
                        return rigidLinkColor;
                    }
                    // In highlight mode selected members keep their normal drawing color and
                    // everything else fades; outside it, selected members switch to the selection
                    // color.
                    if (Filter.HighLightViewMode)
                    {
                        if (!mMember.IsSelected)
                        {
                            return hazyColor;
                        }
                        else
                        {
                            // DrawingBrush must be a SolidColorBrush here, or the cast throws
                            // InvalidCastException.
                            return ((System.Windows.Media.SolidColorBrush)DrawingBrush).Color;
                        }
                    }
                    else
                    {
                        if (!mMember.IsSelected)
                        {
                            return ((System.Windows.Media.SolidColorBrush)DrawingBrush).Color;
                        }
                        else
                        {
                            return (selectedMaterialColor);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds the cross-section geometry, its transforms and the optional wireframe from the
        /// member's section outline, replacing the picture-view children with the single extruded
        /// model.
        /// </summary>
        private void SetupCrossSection()
        {
            // The member's X, Y and Z components form its span vector; only its length is checked.
            Vector3D x = new Vector3D
            {
                X = mMember.X,
                Y = mMember.Y,
                Z = mMember.Z
            };
            // A zero-length member has no direction to extrude along, so this condition is
            // asserted before any geometry is built.
            IXRARIX.Core.Utility.Debugging.AssertCondition(x.Length > 0.0, "zero length graphic member?");

            // Set the transform for my visuals straight away
            lineViewTransform = IdentityTransform;
            if (mMember.IsARigidLink == false)
            {
                // Non-rigid members get a transform that both aligns the section shape to the
                // member line and applies its offsets; rigid links draw no section and share the
                // identity transform.
                pictureViewTransform = new IXRARIX.UI.Graphics.VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
            }
            else
            {
                pictureViewTransform = IdentityTransform;
            }

            // The model object is created once and reused, so later calls only swap its geometry,
            // material and transform.
            if (pictureViewObject == null)
            {
                pictureViewObject = new System.Windows.Media.Media3D.GeometryModel3D();
            }

            // The outline data supplies both the wireframe points and the meshed solid with end
            // caps.
            MemberShapeController.ShapeOutlineData outline = MemberShapeController.GetOutlineInformation(mMember);

            // Create the helper wireframe
            if (VAPreferences.DrawMemberWireframe.BoolValue)
            {
                Point3D start = MemberCenterLineLocation(mMember, 0);
                Point3D end = MemberCenterLineLocation(mMember, 1);

                // Wireframe ends are pulled in by twice the axial shrink distance from each end;
                // for a 10-unit member and an axialShrink of 0.05 each end moves 1.0 along local
                // X, whereas SetTransformation moves the line ends by 0.5.
                if (VAModelFilter.Filter.ShowMemberShrink)
                {
                    double offset = 2 * (mMember.Length * VisualTransform.axialShrink);
                    start.X += (mMember.LocalX.X * offset);
                    start.Y += (mMember.LocalX.Y * offset);
                    start.Z += (mMember.LocalX.Z * offset);
                    end.X -= (mMember.LocalX.X * offset);
                    end.Y -= (mMember.LocalX.Y * offset);
                    end.Z -= (mMember.LocalX.Z * offset);
                }

                mWireFrame.LineThickness = 0.5f;

                // The wireframe is made visible while its positions are assigned, then returned to
                // its former visibility.
                bool Vis = mWireFrame.IsVisible;
                mWireFrame.IsVisible = true;
                mWireFrame.Positions = MemberShapeController.WireFramePoints(outline, mMember, start, end);
                mWireFrame.IsVisible = Vis;
                mWireFrame.SetDXAttribute((DXAttributeType)200, 1.0);
            }
            else
            {
                // Clearing the positions removes the wireframe when the preference is off.
                mWireFrame.Positions = null;
            }

            MeshGeometry3D geometry = outline.MeshGeometryWithEnds;

            pictureViewObject.Geometry = geometry;
            pictureViewObject.Material = Material;
            // Uses the picture transform chosen above; SetTransformation's Position case later
            // fills in its line location.
            pictureViewObject.Transform = pictureViewTransform.Transform;

            // The picture group keeps only the section model after this, so any local axes or
            // release visuals added before must be added again afterwards.
            pictureViewVisuals.Children.Clear();
            pictureViewVisuals.Children.Add(pictureViewObject);

            ClearPixelTransformations();
        }

        /// <summary>
        /// The member's midpoint is used as the visual's center.
        /// </summary>
        public override IPoint3D GraphicCenter => mMember.MidPoint();

        /// <summary>
        /// Recolors for the current drawing quality: line modes set the line color and visibility,
        /// picture modes set the wireframe color, and end releases and zones are refreshed first.
        /// </summary>
        public override void SetMaterial(bool highlight = false)
        {
            UpdateEndReleasesAndZones();

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ||
                DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
            {
                if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY)
                {
                    mLineVisual.LineColor = hazyColor;
                }
                else
                {
                    // The highlight color takes precedence over the normal state color when
                    // highlighting is requested.
                    mLineVisual.LineColor = highlight ? highlightedColor : LineMemberColor;
                }
                // Line visibility follows the filter, so hidden rigid links or filtered members
                // stay hidden after recoloring.
                LineVis(FilterVisible);
            }
            else
            {
                // Facet view: unselected members in highlight mode get a faded wireframe, others
                // black; the remaining picture mode always uses the faded wireframe color.
                mWireFrame.LineColor = (DrawingQuality == GraphicObjectLayer.DrawingQualityType.FACET_VIEW_QUALITY) ? (mMember.IsSelected == false && Filter.HighLightViewMode == true ? hazyColor : wireframeColor) : hazyWireframeColor;
            }

            // Done
            base.SetMaterial(highlight);
        }

        /// <summary>
        /// Switches between line and cross-section geometry for the current drawing quality, then
        /// refreshes child visuals, snap points and release attachment; refreshing is set while
        /// this runs.
        /// </summary>
        protected override void RefreshGeometry()
        {
            // Stops SetTransformation's Shape case from rebuilding the cross section while this
            // method runs.
            refreshing = true;

            // Rigid links are drawn as lines in every drawing quality.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ||
                DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY ||
                mMember.IsARigidLink == true)
            {
                if (!Children.Contains(mLineVisual))
                {
                    Children.Add(mLineVisual);
                }
                // For rigid links, section geometry and wireframe are dropped and only the line is
                // shown when the visual is visible.
                if (mMember.IsARigidLink)
                {
                    LineVis(CurrentlyVisible);
                    mWireFrame.Positions = null;
                    pictureViewVisuals.Children.Clear();
                }
            }
            else
            {
                // In picture modes the line visual is detached and hidden so it does not draw over
                // the section.
                if ((Children.Contains(mLineVisual)) & (mMember.IsARigidLink == false))
                {
                    Children.Remove(mLineVisual);
                }//END if ((Children.Contains(mLineVisual))
                LineVis(false);
                // The section is built only when it is missing or its group has been emptied, for
                // example after a rigid-link pass cleared it.
                if (pictureViewObject is null || !pictureViewVisuals.Children.Any())
                {
                    SetupCrossSection();
                }
            }


            // Runs before the base refresh so release and end-zone visuals exist when the base
            // class processes children.
            UpdateEndReleasesAndZones();
            base.RefreshGeometry();

            UpdateSnapPoints();
            // Must follow the base refresh, which may rebuild the line and picture groups that
            // release visuals are attached to.
            HandleEndReleasesOnSelection();

            refreshing = false;
        }

        /// <summary>
        /// Lazily creates and then updates the release and end-zone child visuals; once created
        /// they stay and are updated on every call, even if the member is later deselected.
        /// </summary>
        public void UpdateEndReleasesAndZones()
        {
            if (mReleases == null)
            {
                // Release visuals are created only for members with releases, and then either when
                // the filter shows all releases or when this member is selected, not in highlight
                // mode and visible.
                if (mMember.Releases != EndReleases.None)
                {
                    if (VAModelFilter.Filter.ShowMemberEndReleases)
                    {
                        mReleases = new MemberReleaseVisual(mMember, mLayer.ReleaseGroup);
                        VisualChildren.Add(mReleases);
                    }
                    else if (mMember.IsSelected)
                    {
                        if (!VAModelFilter.Filter.HighlightMode && CurrentlyVisible)
                        {
                            mReleases = new MemberReleaseVisual(mMember, mLayer.ReleaseGroup);
                            VisualChildren.Add(mReleases);
                        }
                    }
                }
            }
            if (mReleases != null)
            {
                mReleases.Update();
            }

            if (mEndVisuals == null)
            {
                // End-zone visuals are needed when either end zone is not rigid or any semi-rigid
                // end is set.
                if (mMember.EndZone1 != EndZoneType.RIGID || mMember.EndZone2 != EndZoneType.RIGID || mMember.SemiRigidEnds.Any)
                {
                    if (VAModelFilter.Filter.ShowEndZones)
                    {
                        mEndVisuals = new MemberEndVisual(mMember, mLayer.EndZoneGroup);
                        VisualChildren.Add(mEndVisuals);
                    }
                    else if (mMember.IsSelected)
                    {
                        // A selected member shows its end zones even when the filter hides them
                        // for the model.
                        mEndVisuals = new MemberEndVisual(mMember, mLayer.EndZoneGroup);
                        VisualChildren.Add(mEndVisuals);
                    }
                }
            }
            if (mEndVisuals != null)
            {
                mEndVisuals.Update();
            }
        }

        /// <summary>
        /// Applies a change to the line and cross-section transforms; Everything is split into
        /// Shape then Position so the position is set on the transform that the shape step may have
        /// just replaced.
        /// </summary>
        protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
        {
            // profile: this is good for about 20 FPS improvement
            Transform.Freeze();

            // First do the character info
            base.SetTransformation(type);

            // Each recursive call also freezes the transform and calls the base class with that
            // narrower type.
            if (type == ETGraphicChangeType.Everything)
            {
                // Shape first: SetupCrossSection creates a new picture transform, and Position
                // must run after it to place that new transform.
                SetTransformation(ETGraphicChangeType.Shape);
                SetTransformation(ETGraphicChangeType.Position);
                return;
            }

            switch (type)
            {
                case ETGraphicChangeType.Position:

                    Point3D startCenterLinePosition = MemberCenterLineLocation(mMember, 0);
                    Point3D endCenterLinePosition = MemberCenterLineLocation(mMember, 1);

                    if (VAModelFilter.Filter.ShowMemberShrink)
                    {
                        // Each end moves in by Length times axialShrink along local X; for a
                        // 10-unit member with axialShrink 0.05 the line is drawn from 0.5 to 9.5.
                        double offset = (mMember.Length * VisualTransform.axialShrink);
                        startCenterLinePosition.X += (mMember.LocalX.X * offset);
                        startCenterLinePosition.Y += (mMember.LocalX.Y * offset);
                        startCenterLinePosition.Z += (mMember.LocalX.Z * offset);
                        endCenterLinePosition.X -= (mMember.LocalX.X * offset);
                        endCenterLinePosition.Y -= (mMember.LocalX.Y * offset);
                        endCenterLinePosition.Z -= (mMember.LocalX.Z * offset);
                    }

                    mLineVisual.StartPosition = startCenterLinePosition;
                    mLineVisual.EndPosition = endCenterLinePosition;

                    // The section's local Y comes from the beta angle and section principal angle,
                    // so the shape is rotated the same way the analysis orients the member.
                    pictureViewTransform.UpdateLineLocation(startCenterLinePosition, endCenterLinePosition,
                            SectionToMemberLocalY(mMember), rotated: false, shrink: VAModelFilter.Filter.ShowMemberShrink);
                    break;

                case ETGraphicChangeType.Shape:
                    // Only the picture modes have a section to rebuild; line modes ignore shape
                    // changes.
                    if ((DrawingQuality == GraphicObjectLayer.DrawingQualityType.FACET_VIEW_QUALITY) ||
                         (DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY))
                    {
                        if (!refreshing) // Has this line been created yet?
                        {
                            SetupCrossSection();
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the local-axis model, creating the triad on first use at the member midpoint
        /// with the member's local X and Y axes and the current pixel size.
        /// </summary>
        protected System.Windows.Media.Media3D.Model3D GetLocalAxes()
        {
            if (mLocalAxis != null)
            {
                return (mLocalAxis.Content);
            }
            else
            {
                mLocalAxis = new CoordinateAxisSystem(this, mMember.MidPoint(), mMember.LocalX, mMember.LocalY, IXRARIX.UI.Graphics.BaseGraphics.PixelSize);
                return (mLocalAxis.Content);
            }
        }

        /// <summary>
        /// Local axes are resynced before the base assigns materials.
        /// </summary>
        protected override void AssignMaterials()
        {
            // Restore the part visual to its normal state
            UpdateLocalAxes();
            base.AssignMaterials();
        }


        /// <summary>
        /// Shows or hides the local-axis triad in both the line and picture groups according to the
        /// filter, visibility and highlight state.
        /// </summary>
        public void UpdateLocalAxes()
        {
            bool isShow = this.CurrentlyVisible;

            // In the high light mode, the axis for the non-selected member is not displayed.
            if (Filter.HighLightViewMode && !this.DataObject.IsSelected)
            {
                isShow = false;
            }

            // whether is in current active story is considered in CurrentlyVisible function
            if (VAModelFilter.Filter.ShowMemberLocalAxes && isShow)
            {
                // Each group gets the same model once; the Contains checks keep repeated calls
                // from adding duplicates.
                if (lineViewVisuals.Children.Contains(this.GetLocalAxes()) == false)
                {
                    lineViewVisuals.Children.Add(GetLocalAxes());
                }
                if (pictureViewVisuals.Children.Contains(this.GetLocalAxes()) == false)
                {
                    pictureViewVisuals.Children.Add(GetLocalAxes());
                }
            }
            else
            {
                this.RemoveLocalAxes();
            }
        }

        /// <summary>
        /// Detaches the axis model from both groups; the triad object itself is deleted only when
        /// the member is not visible, so a visible member can reattach it without rebuilding.
        /// </summary>
        public void RemoveLocalAxes()
        {
            // mLocalAxis is tested first so GetLocalAxes does not create a triad just to remove
            // it.
            if (mLocalAxis != null && this.GetLocalAxes() != null)
            {
                if (lineViewVisuals.Children.Contains(this.GetLocalAxes()))
                {
                    lineViewVisuals.Children.Remove(this.GetLocalAxes());
                }
                if (pictureViewVisuals.Children.Contains(this.GetLocalAxes()))
                {
                    pictureViewVisuals.Children.Remove(this.GetLocalAxes());
                }
            }

            if (!CurrentlyVisible)
            {
                if (mLocalAxis != null)
                {
                    mLocalAxis.Delete();
                    mLocalAxis = null;
                }
            }
        }

        /// <summary>
        /// Full rebuild after a data change: new section geometry, a freshly built axis triad and
        /// then the base update.
        /// </summary>
        public override void Update()
        {
            // SetupCrossSection clears the picture group, which is why the axes are removed and
            // added again right after.
            SetupCrossSection(); // Needed since changes to material modify shape/diameter
            RemoveLocalAxes();
            // Rebuild the axis
            if (mLocalAxis != null)
            {
                mLocalAxis.Delete();
            }
            // Forces GetLocalAxes to build a new triad from the member's current midpoint and
            // orientation.
            mLocalAxis = null;
            UpdateLocalAxes();
            base.Update();
        }

        public override void RemoveVisual()
        {
            RemoveLocalAxes();
            base.RemoveVisual();
        }

        /// <summary>
        /// Keeps the axis labels facing the given camera, rebuilding the triad first if it is
        /// missing or its bounds are NaN in any dimension.
        /// </summary>
        public void UpdateLocalAxisText(TargetPositionCamera camera)
        {
            if (mLocalAxis == null || double.IsNaN(mLocalAxis.Content.Bounds.SizeX) ||
                double.IsNaN(mLocalAxis.Content.Bounds.SizeY) || double.IsNaN(mLocalAxis.Content.Bounds.SizeZ))
            {
                RemoveLocalAxes();
                mLocalAxis = null;
                // The triad may still be absent afterwards if axes are hidden, in which case no
                // text is updated.
                UpdateLocalAxes();

            }
            if (mLocalAxis != null)
            {
                mLocalAxis.UpdateText(camera);
            }
        }
        #endregion //Instance Methods

        #region Delegates
        /// <summary>
        /// Builds at most one label along the member centerline, with one or two lines from the
        /// property buffers; an empty list means nothing was chosen to show.
        /// </summary>
        public override List<GraphicText> Text
        {
            get
            {
                List<GraphicText> txtList = new List<GraphicText>();

                string prop1buf, prop2buf;
                GetMemberPropertyBuffers(out prop1buf, out prop2buf);

                string lineBuf = prop1buf + prop2buf;

                // No text object is created when neither buffer has content.
                if (lineBuf.Length > 0)
                {
                    MemberText txt = new MemberText(MemberCenterLine(mMember));

                    // The label is aligned with the member's local X axis.
                    txt.Vector = mMember.LocalX;

                    if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.FACET_VIEW_QUALITY)
                    {
                        // In facet view spacing scales with the section size: a longest outline
                        // side of 0.4 gives a spacing of 0.5.
                        txt.LineSpacing = mMember.Section.DrawingGeometry.OutlinePolygon(0).LongestSide * 1.25;
                    }
                    else
                    {
                        // In line modes spacing is twice the member's pixel size converted by the
                        // global pixel size, so it stays the same on screen at any zoom.
                        txt.LineSpacing = (this.Preferences.PixelSize * IXRARIX.UI.Graphics.BaseGraphics.PixelSize) * 2;
                    }

                    if (prop1buf.Length > 0 && prop2buf.Length > 0)
                    {
                        txt.Paragraph = new string[2]; // Two lines
                        txt.Paragraph[0] = prop1buf;
                        txt.Paragraph[1] = prop2buf;
                        txtList.Add(txt);
                    }
                    else if (prop1buf.Length > 0)
                    {
                        txt.Paragraph = new string[1]; // One line
                        txt.Paragraph[0] = prop1buf;
                        txtList.Add(txt);
                    }
                    else if (prop2buf.Length > 0)
                    {
                        txt.Paragraph = new string[1]; // One line
                        txt.Paragraph[0] = prop2buf;
                        txtList.Add(txt);
                    }
                }
                return txtList;
            }
        }

        /// <summary>
        /// Collects the label pieces chosen in the model filter in a fixed order, passing each to
        /// addToBuffers with the same 256 limit and the numPerLine count that is carried across
        /// calls by reference.
        /// </summary>
        private void GetMemberPropertyBuffers(out string buf1, out string buf2)
        {
            buf1 = "";
            buf2 = "";
            // Shared by every addToBuffers call below, so its value depends on all the pieces
            // added before.
            int numPerLine = 1;
            VAModelFilter MF = VAModelFilter.Filter;
            VAResultFilter RF = VAResultFilter.Filter;
            ETShowUnit showUnit = ETShowUnit.SHOW_UNIT;

            string bit;

            // Line I
            if (MF.ShowMemberName == true)
            {
                string name = mMember.Name;
                addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, name);
            }
            if (MF.ShowMemberShape == true)
            {
                addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, mMember.Section.SectionName);
            }
            if (MF.ShowMemberMaterial == true)
            {
                // Rigid links have no material, weight, orientation, taper or stiffness factors,
                // so those pieces are skipped for them.
                if (mMember.IsARigidLink == false)
                {
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, mMember.Material.ShortName);
                }
            }
            if (MF.ShowMemberLength == true)
            {
                // Line II
                bit = Unit.show(ETUnit.LENGTH_LARGE_UNIT, mMember.Length, ETUnitFormat.NICE_UNIT, -1, showUnit);
                addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);
            }

            if (MF.ShowMemberWeight == true)
            {
                if (mMember.IsARigidLink == false)
                {
                    bit = Unit.show(ETUnit.FORCE_UNIT, mMember.Weight, ETUnitFormat.NICE_UNIT, -1, showUnit);
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);
                }
            }

            // The beta angle is shown only for non-truss space frames.
            if ((IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.IsTrussStructure == false) &&
                (MF.ShowMemberOrientation == true) && (mMember.IsARigidLink == false))
            {
                if (IXRARIX.VisualAnalysis.Management.VA.Controller.Project.Criteria.StructureType == StructureType.SpaceFrame)
                {
                    bit = Unit.show(ETUnit.ANGLE_UNIT, mMember.Beta, ETUnitFormat.NICE_UNIT, -1, showUnit);
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);
                }
            }

            if (MF.ShowMemberOneWayActions)
            {
                // Two-way members get no action text.
                if (mMember.Action != OneWayAction.TwoWay)
                {
                    if (mMember.Action == OneWayAction.TensionOnly)
                    {
                        bit = "<=T=>";
                    }
                    else if (mMember.Action == OneWayAction.CompressionOnly)
                    {
                        bit = "=>C<=";
                    }
                    else
                    {
                        bit = "2-Way";
                    }
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);
                }
            }

            if (MF.ShowMemberTapers == true)
            {
                if ((mMember.IsTapered == true) && (mMember.IsARigidLink == false))
                {
                    bit = mMember.TaperData.ToString();

                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);
                }
            }
            if (MF.ShowEndZones)
            {
                // Produces text such as End 1 -Flexible - width - percent %, with the percentage
                // only for flexible ends, and the End 2 text appended straight after when that end
                // is also not rigid.
                if (mMember.EndZone1 != EndZoneType.RIGID || mMember.EndZone2 != EndZoneType.RIGID)
                {
                    string bit1 = "";
                    if (mMember.EndZone1 != EndZoneType.RIGID)
                    {
                        bit1 += "End 1 -" + mMember.EndZone1.ToString();
                        bit1 += " - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mMember.EndZoneWidth1, ETUnitFormat.NICE_UNIT, -1, showUnit);
                        if (mMember.EndZone1 == EndZoneType.Flexible)
                        {
                            bit1 += " - " + mMember.EndZonePercent1.ToString() + " %";
                        }
                    }

                    if (mMember.EndZone2 != EndZoneType.RIGID)
                    {
                        bit1 += "End 2 -" + mMember.EndZone2.ToString();
                        bit1 += " - " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mMember.EndZoneWidth2, ETUnitFormat.NICE_UNIT, -1, showUnit);
                        if (mMember.EndZone2 == EndZoneType.Flexible)
                        {
                            bit1 += " - " + mMember.EndZonePercent2.ToString() + " %";
                        }
                    }

                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit1);
                }
            }

            double offset_y = mMember.OffsetY;
            double offset_z = mMember.OffsetZ;
            if (MF.ShowMemberCenterlineOffsets == true)
            {
                // Offset text is added only when at least one offset is non-zero; then only the
                // non-zero components are listed.
                if (!DoubleUtility.IsZero(offset_y) || !DoubleUtility.IsZero(offset_z))
                {
                    bit = "No Offset";
                    if (!DoubleUtility.IsZero(offset_y) && !DoubleUtility.IsZero(offset_z))
                    {
                        bit = "Off.y=" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, offset_y, ETUnitFormat.NICE_UNIT, -1, showUnit);
                        bit += ", Off.z=" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, offset_z, ETUnitFormat.NICE_UNIT, -1, showUnit);
                    }
                    else if (!DoubleUtility.IsZero(offset_y))
                    {
                        bit = "Off.y=" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, offset_y, ETUnitFormat.NICE_UNIT, -1, showUnit);
                    }
                    else if (!DoubleUtility.IsZero(offset_z))
                    {
                        bit = "Off.z=" + Unit.show(ETUnit.LENGTH_SMALL_UNIT, offset_z, ETUnitFormat.NICE_UNIT, -1, showUnit);
                    }
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);
                }
            }

            if (MF.ShowMemberStiffnessFactors)
            {
                if (mMember.IsARigidLink == false)
                {
                    // Stiffness factors are shown as percentages without units, so a factor of 0.5
                    // shows as 50 followed by %.
                    bit = "A " + Unit.show(ETUnit.UNITLESS_UNIT,
                                      mMember.StiffnessFactor(
                                       MemberStiffness.Axial) * 100.0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + "%";
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);

                    bit = "J " + Unit.show(ETUnit.UNITLESS_UNIT,
                                      mMember.StiffnessFactor(MemberStiffness.Torsion) * 100.0,
                                                ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + "%";
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);

                    bit = "Iy " + Unit.show(ETUnit.UNITLESS_UNIT,
                                      mMember.StiffnessFactor(MemberStiffness.WeakBending) * 100.0,
                                                 ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + "%";
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);

                    bit = "Iz " + Unit.show(ETUnit.UNITLESS_UNIT,
                                      mMember.StiffnessFactor(MemberStiffness.StrongBending) * 100.0,
                                                 ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) + "%";
                    addToBuffers(ref buf1, ref buf2, 256, ref numPerLine, bit);
                }
            }
        }

        /// <summary>
        /// Rigid links are hidden whenever the filter turns them off; every other case is left to
        /// the model filter.
        /// </summary>
        public override bool FilterVisible
        {
            get
            {
                if (mMember.IsARigidLink & !VAModelFilter.Filter.ShowRigidLinks)
                {
                    return (false);
                }
                else
                {
                    return (VAModelFilter.Filter.Visible(this.dataObject));
                }
            }
        }

        /// <summary>
        /// Reapplies position, thickness, color and child visuals after the member's selection
        /// changes, then re-attaches release, end-zone and axis visuals for the new state.
        /// </summary>
        public override void UpdateSelection()
        {
            // The line endpoints are refreshed first so the resized line is drawn at the member's
            // current ends.
            SetTransformation(ETGraphicChangeType.Position);

            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY ||
                DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_LINE_VIEW_QUALITY ||
                mMember.IsARigidLink == true)
            {
                if (mMember.IsSelected && Filter.HighLightViewMode == false)
                {
                    // Selected members outside highlight mode are drawn 2.5 times thicker; with a
                    // member size of 2 the line becomes 5.
                    mLineVisual.LineThickness = memberSize * 2.5;
                    if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.LINE_VIEW_QUALITY || mMember.IsSelected)
                    {
                        mLineVisual.LineColor = selectedMaterialColor;
                    }
                    else
                    {
                        mLineVisual.LineColor = LineMemberColor;
                    }
                }
                else
                {
                    // Unselected rigid links stay twice as thick as ordinary members so they
                    // remain distinguishable.
                    mLineVisual.LineThickness = mMember.IsARigidLink ? memberSize * 2 : memberSize;
                    mLineVisual.LineColor = LineMemberColor;
                }
                LineVis(FilterVisible);
            }
            else
            {
                // Picture modes only recolor the wireframe here; the base class handles the rest
                // of the selection display.
                mWireFrame.LineColor = DrawingQuality == GraphicObjectLayer.DrawingQualityType.FACET_VIEW_QUALITY ? wireframeColor : hazyWireframeColor;
                base.UpdateSelection();
            }
            if (mReleases != null)
            {
                mReleases.UpdateSelection();
            }
            if (mEndVisuals != null)
            {
                mEndVisuals.UpdateSelection();
            }
            HandleEndReleasesOnSelection();
            UpdateLocalAxes();
        }

        /// <summary>
        /// Reattaches release and end-zone line visuals to both groups for the current selection:
        /// each is first removed and then added back only when its condition holds, creating the
        /// visual if needed.
        /// </summary>
        private void HandleEndReleasesOnSelection()
        {
            if (mReleases != null && mReleases.LineViewVisuals != null)
            {
                //get rid of it first, all its children will get deleted
                if (lineViewVisuals.Children.Contains(mReleases.LineViewVisuals))
                {
                    lineViewVisuals.Children.Remove(mReleases.LineViewVisuals);
                }

                if (pictureViewVisuals.Children.Contains(mReleases.LineViewVisuals))
                {
                    pictureViewVisuals.Children.Remove(mReleases.LineViewVisuals);
                }

                System.Diagnostics.Debug.Assert(mReleases.LineViewVisuals.Children.Count == 0,
                    "Warning LineVisual still has children?");

                // Only add if the user wants to see something.
                if (!VAModelFilter.Filter.ShowMemberEndReleases)
                {
                    if (mMember.IsSelected == true && !VAModelFilter.Filter.HighlightMode && CurrentlyVisible)
                    {
                        lineViewVisuals.Children.Add(mReleases.LineViewVisuals);
                        pictureViewVisuals.Children.Add(mReleases.LineViewVisuals);
                    }
                }
            }
            else if ((VAModelFilter.Filter.ShowMemberEndReleases == false) &&
                        (mMember.IsSelected == true) && (mMember.Releases != EndReleases.None) &&
                            (VAModelFilter.Filter.HighlightMode == false) && CurrentlyVisible)
            {
                mReleases = new MemberReleaseVisual(mMember, mLayer.ReleaseGroup);
                VisualChildren.Add(mReleases);
                mReleases.Update();

                lineViewVisuals.Children.Add(mReleases.LineViewVisuals);
                pictureViewVisuals.Children.Add(mReleases.LineViewVisuals);
            }

            if (mEndVisuals != null && mEndVisuals.LineViewVisuals != null)
            {
                //get rid of it first, all its children will get deleted
                if (lineViewVisuals.Children.Contains(mEndVisuals.LineViewVisuals))
                {
                    lineViewVisuals.Children.Remove(mEndVisuals.LineViewVisuals);
                }
                if (pictureViewVisuals.Children.Contains(mEndVisuals.LineViewVisuals))
                {
                    pictureViewVisuals.Children.Remove(mEndVisuals.LineViewVisuals);
                }
                // End zones are attached to both groups only while the member is selected.
                if (mMember.IsSelected)
                {
                    lineViewVisuals.Children.Add(mEndVisuals.LineViewVisuals);
                    pictureViewVisuals.Children.Add(mEndVisuals.LineViewVisuals);
                }
            }
            else if (mMember.IsSelected && !VAModelFilter.Filter.HighlightMode &&
                (mMember.EndZone1 != EndZoneType.RIGID || mMember.EndZone2 != EndZoneType.RIGID))
            {
                mEndVisuals = new MemberEndVisual(mMember, mLayer.EndZoneGroup);
                VisualChildren.Add(mEndVisuals);
                mEndVisuals.Update();
                lineViewVisuals.Children.Add(mEndVisuals.LineViewVisuals);
                pictureViewVisuals.Children.Add(mEndVisuals.LineViewVisuals);
            }
        }

        /// <summary>
        /// Local Y of the section for the member's own end nodes.
        /// </summary>
        public static IVector3D SectionToMemberLocalY(IXRARIX.VisualAnalysis.Data.Structure.Member member)
        {
            return (
                 CalculateSectionToMemberLocalY(member, member.Node1, member.Node2)
                );
        }

        /// <summary>
        /// 转为单元的局部Y轴坐标向量
        /// </summary>
        /// <param name="member"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static IVector3D CalculateSectionToMemberLocalY(IXRARIX.VisualAnalysis.Data.Structure.Member member, IPoint3D p1, IPoint3D p2)
        {
            //真实的单元角度（角度系统从x轴到y轴计数器为正向）
            double beta = (member.Beta - member.Section.PrincipalAngle) - Math.PI;
            //3X3矩阵
            double[,] transform = new double[3, 3];

            // The standard way to describe member orientation is the beta angle.
            //    Sometimes, however, it is more convenient to specify a local Y
            //    axis for the member which we call the section angle.

            // The section angle can be transformed to a beta angle using the following
            //    relationship.
            //   beta = section angle - principal angle - 180
            //   alternately
            //   section angle = beta + principal angle + 180

            // This procedure returns the transformation matrix describing the new member
            //   and the angle passed back as well is the transform beta angle.
            //
            //    Arguements
            //    ==========
            //    startPoint  REAL ARRAY(3) -  start X,Y,Z coordinates
            //    endPoint    REAL ARRAY(3) -  end X,Y,Z coordinates
            //    beta       &REAL          -  beta  angle
            //    transform  &REAL ARRAY(4,4) - transformation matrix
            IXRARIX.FEA.Model.Member.MemberTransformationMatrix(p1, p2, beta, transform);
            // Row 1 of the transformation matrix is the member's local Y direction; with member
            // beta equal to pi and principal angle 0 the adjusted beta is 0, giving the unrotated
            // local Y.
            return (new IXRARIX.Core.Geometry.Vector3D(transform[1, 0], transform[1, 1], transform[1, 2]));
        }

        /// <summary>
        /// Hover text: member name and section on separate lines, plus material, weight and length
        /// for members that are not rigid links.
        /// </summary>
        public override string FlyOverText
        {
            get
            {
                string buf = "Member: " + this.dataObject.Name + "\n";
                buf += " Type: " + mMember.Section.SectionName;

                if (mMember.IsARigidLink == false)
                {
                    buf += "\n Material: " + mMember.Material.ShortName;
                    buf += "\n Weight: " + Unit.show(ETUnit.FORCE_UNIT, mMember.Weight, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    buf += "\n Length: " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, mMember.Length, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                }
                return buf;
            }
        }
        #endregion //Delegates

        #region Debug

        private IXRARIX.UI.Graphics.BaseLineVisual3D mLineVisual;

        /// <summary>
        /// Sets the line's visibility; when it goes from hidden to shown, each line property is
        /// written to a placeholder and back to its saved value so that all four go through a
        /// change.
        /// </summary>
        private void LineVis(bool isVis)
        {
            bool vis = mLineVisual.IsVisible;
            mLineVisual.IsVisible = isVis;
            if (!vis && mLineVisual.IsVisible)
            {
                SaveRestore(() => mLineVisual.LineColor, x => mLineVisual.LineColor = x, System.Windows.Media.Colors.Black);
                SaveRestore(() => mLineVisual.LineThickness, x => mLineVisual.LineThickness = x, 0.0);
                SaveRestore(() => mLineVisual.StartPosition, x => mLineVisual.StartPosition = x, new Point3D());
                SaveRestore(() => mLineVisual.EndPosition, x => mLineVisual.EndPosition = x, new Point3D());
            }
        }

        /// <summary>
        /// Reads the property, writes init, then writes the saved value back, so the property ends
        /// unchanged but has been assigned twice.
        /// </summary>
        internal static void SaveRestore<T>(System.Func<T> get, System.Action<T> set, T init)
        {
            T saved = get();
            set(init);
            set(saved);
        }

        /// <summary>
        /// True only while RefreshGeometry runs; SetTransformation checks it to skip rebuilding the
        /// cross section.
        /// </summary>
        private bool refreshing = false;

        #endregion //Debug
    }
}
