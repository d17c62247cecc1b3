/*
 * Draws a marker at each end of a member for every released degree of freedom: a box for a
 * translation release and a circle for a rotation release. Each marker sits at the end node, or at
 * the shrunk end, and is turned to face the member's local axis for that freedom. The unit meshes,
 * colour and PreferenceData are static and shared. UpdateStaticObjects builds them on first use,
 * while UnitCircle is still null, and again on every preference change. RefreshGeometry clears the
 * old pixel transforms and children, then calls InsertVisual for each set release flag.
 * InsertVisual picks the position, mesh and axis, and CreateReleaseTransform composes the pixel
 * scale, rotation and translation and registers the model.
 */
using System;
using System.Windows.Media.Media3D;
using Quaternion = System.Windows.Media.Media3D.Quaternion;
using System.Windows.Media;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Engineering;
using IXRARIX.UI.Graphics;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;
using SysIO = System.IO;
using IXRARIX.UI.Utilities;

using Data = IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Management;

using Vector3D = System.Windows.Media.Media3D.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using CoreVector3D = IXRARIX.Core.Geometry.Vector3D;


namespace IXRARIX.VisualAnalysis.Graphics
{
    public class MemberReleaseVisual : VABaseVisual3D
    {
        //Known data
        static int releaseRadiusPixelLength = 0;
        /// <summary>
        /// Marker line thickness in pixels; it is also used for the box cross-section.
        /// </summary>
        static int releasePixelLineThickness = 0;
        /// <summary>
        /// Shared marker colour, read from VAColors in UpdateStaticObjects.
        /// </summary>
        static Color releaseColor;
        Member mMember;
        Vector3D mMemberXAxis;

        /// <summary>
        /// Built at type initialisation, before releaseColor is read, so it holds placeholder
        /// brushes until UpdateStaticObjects replaces it.
        /// </summary>
        static PreferenceData supportPreferences = new PreferenceData(2.5, new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor));
        /// <summary>
        /// Shared pixel-sized meshes. A null UnitCircle is the flag that InitializeClass and
        /// Preferences use to trigger a first build.
        /// </summary>
        public static MeshGeometry3D UnitCircle = null, UnitBar = null;

        /// <summary>
        /// Subscribed in the static constructor; it rebuilds the meshes and colours for all
        /// instances after a preference change.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
        {
            UpdateStaticObjects();
        }
        static MemberReleaseVisual()
        {
            BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;
        }

        /// <summary>
        /// Rebuilds the meshes, and not just the colours, because their dimensions come from the
        /// size preferences.
        /// </summary>
        public static void UpdateStaticObjects()
        {
            releaseRadiusPixelLength = VAGraphicSizes.MemberReleaseRadius;
            releasePixelLineThickness = VAGraphicSizes.MemberReleaseThickness;
            releaseColor = VAColors.MemberReleaseColorPreference.ColorValue.ToMediaColor();

            supportPreferences = new PreferenceData(2.5, new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor), new SolidColorBrush(releaseColor));
            // Both meshes are built around the origin with Z as the reference axis, which
            // CreateReleaseTransform later rotates onto the member's local axis.
            UnitCircle = BaseVisual3D.Circle(new Point3D(0, 0, 0), new Vector3D(0, 0, 1), new Vector3D(0, 1, 0), releaseRadiusPixelLength, releasePixelLineThickness, 8);
            // The box is 2 thicknesses wide and 2.5 radii long along Z. For example, radius 6 and
            // thickness 2 give a 4 by 4 by 15 pixel bar.
            UnitBar = BaseVisual3D.Box(new Point3D(0, 0, 0), new Size3D(2 * releasePixelLineThickness, 2 * releasePixelLineThickness, 2.5 * releaseRadiusPixelLength), releasePixelLineThickness);
        }
        public MemberReleaseVisual(Member m, GraphicObjectLayer layer)
            : base(m, VisualObjectType.MODEL_OBJECT, layer)
        {
            mMember = m;
            mMemberXAxis = new Vector3D(m.LocalX.X, m.LocalX.Y, m.LocalX.Z);
            mMemberXAxis.Normalize();

            // A pixel transform keeps the markers a fixed on-screen size regardless of zoom.
            lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM);
            pictureViewTransform = lineViewTransform;
        }

        //Initialization
        protected override void InitializeClass()
        {
            if (UnitCircle == null)
                UpdateStaticObjects();
        }

        /// <summary>
        /// Checks the same null flag so that a read never returns the placeholder preferences built
        /// at type initialisation.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get 
            {
                if (UnitCircle == null)
                    UpdateStaticObjects();
                return supportPreferences;
            }
        }


        /// <summary>
        /// Old pixel transformations are cleared before the children because each InsertVisual call
        /// registers a new one; without the clear, registrations from earlier builds would
        /// accumulate.
        /// </summary>
        protected override void RefreshGeometry()
        {
            //add line geometry
            ClearPixelTransformations();
            lineViewVisuals.Children.Clear();

            // End 0 is Node1; each of its six release flags adds one marker, so a fully released
            // end stacks six markers at the same point.
            if (mMember.ReleaseFx1)
                InsertVisual(0, SupportDOFs.DX);
            if (mMember.ReleaseFy1)
                InsertVisual(0, SupportDOFs.DY);
            if (mMember.ReleaseFz1)
                InsertVisual(0, SupportDOFs.DZ);
            if (mMember.ReleaseMx1)
                InsertVisual(0, SupportDOFs.RX);
            if (mMember.ReleaseMy1)
                InsertVisual(0, SupportDOFs.RY);
            if (mMember.ReleaseMz1)
                InsertVisual(0, SupportDOFs.RZ);

            
            // End 1 is Node2, checked the same way using the second set of release flags.
            if (mMember.ReleaseFx2)
                InsertVisual(1, SupportDOFs.DX);
            if (mMember.ReleaseFy2)
                InsertVisual(1, SupportDOFs.DY);
            if (mMember.ReleaseFz2)
                InsertVisual(1, SupportDOFs.DZ);
            if (mMember.ReleaseMx2)
                InsertVisual(1, SupportDOFs.RX);
            if (mMember.ReleaseMy2)
                InsertVisual(1, SupportDOFs.RY);
            if (mMember.ReleaseMz2)
                InsertVisual(1, SupportDOFs.RZ);

            pictureViewVisuals = lineViewVisuals;

            base.RefreshGeometry();
        }
        /// <summary>
        /// With member shrink on, the marker moves into the member by Length * axialShrink along
        /// LocalX from its node. For example, a length of 10 with axialShrink 0.1 moves it 1 unit
        /// in. With shrink off, it stays on the node and gets a pixel offset into the member
        /// instead.
        /// </summary>
        void InsertVisual(int zeroBasedEnd, SupportDOFs direction)
        {
            GeometryModel3D gm = new GeometryModel3D();

            Point3D point3d;
            Vector3D offset = new Vector3D(0, 0, 0);
            Vector3D normal;
            

            double offSetLength = mMember.Length*VisualTransform.axialShrink;
            if (zeroBasedEnd == 0)
            {
                point3d = new Point3D(mMember.Node1.X, mMember.Node1.Y, mMember.Node1.Z);
                if (VAModelFilter.Filter.ShowMemberShrink)
                {
                    point3d.X += mMember.LocalX.X*offSetLength;
                    point3d.Y += mMember.LocalX.Y*offSetLength;
                    point3d.Z += mMember.LocalX.Z*offSetLength;
                }
                else
                {
                    offset = new Vector3D(mMember.LocalX.X, mMember.LocalX.Y, mMember.LocalX.Z);
                }
            }
            else
            {
                point3d = new Point3D(mMember.Node2.X, mMember.Node2.Y, mMember.Node2.Z);
                if (VAModelFilter.Filter.ShowMemberShrink)
                {
                    point3d.X -= mMember.LocalX.X * offSetLength;
                    point3d.Y -= mMember.LocalX.Y * offSetLength;
                    point3d.Z -= mMember.LocalX.Z * offSetLength;
                }
                else
                {
                    offset = new Vector3D(-mMember.LocalX.X, -mMember.LocalX.Y, -mMember.LocalX.Z);
                }
            }
            // DX and RX face LocalX, and DY and RY face LocalY; every other value, including DZ
            // and RZ, falls through to LocalZ.
            if (direction == SupportDOFs.DX || direction == SupportDOFs.RX)
            {
                normal = new Vector3D(mMember.LocalX.X, mMember.LocalX.Y, mMember.LocalX.Z);
            }
            else if (direction == SupportDOFs.DY || direction == SupportDOFs.RY)
            {
                normal = new Vector3D(mMember.LocalY.X, mMember.LocalY.Y, mMember.LocalY.Z);
            }
            else
            {
                normal = new Vector3D(mMember.LocalZ.X, mMember.LocalZ.Y, mMember.LocalZ.Z);
            }
            // Scales the inward unit offset to two radii in pixel units. For example, radius 6
            // gives 12 pixels. With shrink on, the offset stays zero.
            offset *= 2*releaseRadiusPixelLength;
            #region cylinder rotation

            // Translation releases use the bar and rotation releases use the circle.
            if (direction == SupportDOFs.DX || direction == SupportDOFs.DY || direction == SupportDOFs.DZ)
            {
                gm.Geometry = UnitBar;
            }
            else
            {
                gm.Geometry = UnitCircle;
            }
            CreateReleaseTransform(gm, point3d, offset, normal);
            #endregion

            gm.Material = Material;

            LineViewVisuals.Children.Add(gm);
        }
        /// <summary>
        /// Group order matters because children apply in sequence: an optional offset translation,
        /// then the pixel scale, then innerGroup (identity scale, rotation, then a move to p). The
        /// offset therefore sits in pixel space and is scaled along with the mesh.
        /// </summary>
        void CreateReleaseTransform(GeometryModel3D model, Point3D p, Vector3D offset, Vector3D direction)
        {
            Transform3DGroup transformGroup = new Transform3DGroup();

            // PixelSize converts the mesh's pixel units into world length at the current zoom. The
            // transform is frozen because it is never changed afterwards.
            ScaleTransform3D pixelScale = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, BaseGraphics.PixelSize);
            pixelScale.Freeze();
            transformGroup.Children.Add(pixelScale);

            #region translation to support center

            Transform3DGroup innerGroup = new Transform3DGroup();

            innerGroup.Children.Add(IdentityScaleTransform);
            #endregion

            #region cylinder rotation around Z axis in the middle of node

            // Builds the shortest rotation from the meshes' Z axis to the requested direction as a
            // half-angle quaternion. For direction (1,0,0), the dot product is 0 and the constant
            // is √2. The cross product (0,1,0) times 1/√2 gives axis (0,0.707,0) and w = 0.707,
            // which is 90° about Y.
            CoreVector3D defaultDir = new CoreVector3D(0, 0, 1);

            CoreVector3D newDirection = new CoreVector3D(direction.X, direction.Y, direction.Z);

            newDirection.Normalize();
            double dotProd = defaultDir.Dot(newDirection);

            // An already aligned direction needs no rotation, so the identity is added.
            if (DoubleUtility.Equals(dotProd, 1.0))
            {
                innerGroup.Children.Add(Transform3D.Identity);
            }
            else
            {
                CoreVector3D rotationAxe = new CoreVector3D();
                QuaternionRotation3D quaternionRotation;

                // When the directions are almost opposite, the cross product is near zero. So a
                // fixed axis is used instead: (1,0,0)×(0,0,1) = (0,-1,0), which with w = 0 is a
                // 180° turn about Y.
                if (dotProd < -0.999) //objects are in opoosite directions - 180 degrees - cannot make cross product
                {
                    rotationAxe = new CoreVector3D(1, 0, 0).Cross(defaultDir);
                    quaternionRotation = new QuaternionRotation3D(new Quaternion(rotationAxe.X, rotationAxe.Y, rotationAxe.Z, 0));
                }
                else
                {
                    rotationAxe = defaultDir.Cross(newDirection);
                    double normalizeConstant = Math.Sqrt((1 + dotProd) * 2);
                    double multiplier = 1.0 / normalizeConstant;

                    quaternionRotation = new QuaternionRotation3D(new Quaternion(rotationAxe.X * multiplier, rotationAxe.Y * multiplier, rotationAxe.Z * multiplier, normalizeConstant / 2));

                }
                innerGroup.Children.Add(new RotateTransform3D(quaternionRotation));
            }
            #endregion

            // Only a non-zero offset adds the leading translation, and the value passed to
            // RegisterAllTransformation changes with it (1 with the translation, 0 without).
            if(DoubleUtility.NotZero(offset.X) || DoubleUtility.NotZero(offset.Y) || DoubleUtility.NotZero(offset.Z))
            {
                // innerGroup holds only the scale and rotation at this point, so its inverse
                // pre-rotates the offset. After the rotation is applied, the offset points along
                // the member in world space again.
                Point3D p2 = innerGroup.Inverse.Transform(new Point3D(offset.X, offset.Y, offset.Z));
                transformGroup.Children.Insert(0, new TranslateTransform3D(p2.X, p2.Y, p2.Z));
                RegisterAllTransformation(model, 1);
            }
            else
            {
                RegisterAllTransformation(model, 0);
            }

            // Added after the inverse is taken, so that the node position does not distort the
            // offset calculation.
            innerGroup.Children.Add(new TranslateTransform3D(p.X, p.Y, p.Z));
            innerGroup.Freeze();
            transformGroup.Children.Add(innerGroup);
            #region finalization
            model.Transform = transformGroup;
            #endregion
        }

        #region Properties
        /// <summary>
        /// Exposes the same group as lineViewVisuals, which InsertVisual adds its markers to.
        /// </summary>
        public Model3DGroup LineViewVisuals
        {
            get { return lineViewVisuals; }
        }

        #endregion

        //VABaseVisual3D methods
        public override void Update()
        {
            // Geometry is rebuilt before the material is set, so the newly created models receive
            // it.
            RefreshGeometry();
            SetMaterial(false);
        }

        public override bool FilterVisible    //based on other user filters
        {
            get
            {
                // Rigid links are hidden whenever the rigid-link filter is off, even when
                // selected. Any other selected member is always shown, and the general filter
                // decides the rest.
                if (mMember.IsARigidLink && !VAModelFilter.Filter.ShowRigidLinks)
                    return false;
                else if(dataObject.IsSelected) 
                    return true;
                return VAModelFilter.Filter.Visible(dataObject);
            }
        }

        public override string FlyOverText //must be one line
        {
            get
            {
                // Combines the member name with its release summary on a single line.
                return "Releases for Member '" + mMember.Name + "': " + mMember.ReleasesText();
            }
        }
    }
}
