/*
 * Draws markers at a structural member's ends: a ring for each end whose RY or RZ rotation is
 * semi-rigid, and a bar for each end zone. The shared ring and bar meshes, sizes and colour live
 * in static fields. UpdateStaticObjects loads them on first use and reloads them whenever the
 * graphics preferences change. RefreshGeometry clears the line-view group and calls InsertVisual
 * once per marker, which picks a node, an inward offset, an axis and a mesh. The two
 * Create…Transform methods then build a scale, rotate, offset and translate chain that places the
 * shared mesh at that node, and the picture view reuses the same group and transform.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Graphics
{
	/// <summary>
	/// MemberEndVisual provides the necessary functionality to draw the Semi-Rigid 
	/// ends and the end zones of a member.
	/// </summary>
	public class MemberEndVisual : VABaseVisual3D
	{
		/// <summary>
		/// Pixel sizes and colour are copied from VAGraphicSizes and VAColors by
		/// UpdateStaticObjects, and they stay at their zero or default values until that first
		/// runs.
		/// </summary>
		static private int semiRigidEndRadiusPixelLength;
		static private int semiRigidEndPixelLineThickness;
		static private int endSize;
		static private Color endColor;

		private Member mMember;
		/// <summary>
		/// Unit-length copy of the member's LocalX, taken once at construction.
		/// </summary>
		private Vector3D mMemberXAxis;
		
		/// <summary>
		/// MemberEndVisual Constructor.
		/// 
		/// </summary>
		/// <param name="m">Reference to the Design Member whose ends this visual represents</param>
		/// <param name="layer">Reference to the layer on which this visual lives</param>
		public MemberEndVisual(Member m, GraphicObjectLayer layer) : base(m, VisualObjectType.MODEL_OBJECT, layer)
		{
			mMember = m;
			mMemberXAxis = new Vector3D(m.LocalX.X, m.LocalX.Y, m.LocalX.Z);
			mMemberXAxis.Normalize();
			// this is a pixel visual, so needs a pixel transform
			lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM);
			// Line and picture views share one pixel transform, matching RefreshGeometry, which
			// gives both views the same model group.
			pictureViewTransform = lineViewTransform;

			MemberShapeController.ShapeOutlineData outlineData = MemberShapeController.GetOutlineInformation(mMember);
			// mSize becomes the cross-section scale of end-zone bars whose zone width is positive,
			// so such a bar is as thick as the member's largest outline dimension.
			mSize = outlineData.maxMemberDimension;
		}

		// static variables used for accessing and displaying the member ends
		static private PreferenceData endPreferences = new PreferenceData(endSize, new SolidColorBrush(endColor), new SolidColorBrush(endColor));
		/// <summary>
		/// Re-reads sizes, colour and shared meshes on every preferences change; models built
		/// earlier keep the meshes they were given until their next RefreshGeometry.
		/// </summary>
		static void OnPreferencesChange(object sender, EventArgs args) { UpdateStaticObjects(); }

		/// <summary>
		/// Static Constructor.
		/// 
		/// </summary>
		static MemberEndVisual()
		{
			// The static constructor runs once per type, so a single subscription serves every
			// instance.
			BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
		}

		/// <summary>
		/// UpdateStaticObjects updates the static variables of member end objects.
		/// (This function is used to update the model when the user makes
		/// a manual change to the default user preferences).
		/// </summary>
		public static void UpdateStaticObjects()
		{
			semiRigidEndRadiusPixelLength = VAGraphicSizes.MemberSemiRigidRadius;
			semiRigidEndPixelLineThickness = VAGraphicSizes.MemberSemiRigidThickness;
			endSize = VAGraphicSizes.MemberEndThickness;
			endColor = VAColors.MemberEndColorPreference.ColorValue.ToMediaColor();
			// Rebuilt here because the static initializer of endPreferences ran while endSize and
			// endColor still held their zero defaults.
			endPreferences = new PreferenceData(endSize, new SolidColorBrush(endColor), new SolidColorBrush(endColor));

			// The ring lies around the origin with its normal on +Z; the transform methods later
			// rotate +Z onto the member axis chosen in InsertVisual.
			UnitCircle = Circle(new Point3D(0, 0, 0), new Vector3D(0, 0, 1), new Vector3D(0, 1, 0), semiRigidEndRadiusPixelLength, semiRigidEndPixelLineThickness, 8);
			// Unit cube, later stretched either to member size and zone width or to pixel size by
			// the ScaleTransform3D in CreateEndZoneTransform.
			UnitBar = Box(new Point3D(0,0,0), new Size3D(1,1,1), semiRigidEndPixelLineThickness);
		}

		/// <summary>
		///  The shared unit geometries of the visual.  These define the shape.
		/// </summary>
		public static MeshGeometry3D UnitCircle;
		public static MeshGeometry3D UnitBar;

		/// <summary>
		/// Override to initialize the static class members - mostly the UnitCircle that represents the shape of the visual.
		/// </summary>
		protected override void InitializeClass()
		{
			// UnitCircle being null serves as the sign that the static data has not been loaded
			// yet.
			if (UnitCircle == null)
				UpdateStaticObjects();
		}

		/// <summary>
		/// Forces the first load as well, so callers get preferences built from the configured size
		/// and colour rather than the defaults.
		/// </summary>
		protected override PreferenceData Preferences { get { if (UnitCircle == null) UpdateStaticObjects();return endPreferences; } }

		private double mSize;

		public override void Update()
		{
			// Rebuilds every marker model from the member's current state, then reapplies the
			// material.
			RefreshGeometry();
			SetMaterial(false);
		}

		public override bool FilterVisible
		{
			get
			{
				// Selected members always show their end markers, even when the model filter would
				// hide them.
				if (dataObject.IsSelected || VAModelFilter.Filter.Visible(dataObject))
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Override to recalculate the geometry of the semi-rigid ends and end zones.
		/// </summary>
		protected override void RefreshGeometry()
		{
			// Since this visual has the lineViewTransforms, Geometry scale is appropriately set to unit size.
			// No need for clearing old transformations and need for adding new transformations to the mNormalTransforms.

			// always want to clear the model transformation
			ClearPixelTransformations();

			// clear old geometry
            lineViewVisuals.Children.Clear();

			// Each semi-rigid rotational DOF at each end adds its own ring, so one end can carry
			// two rings, one per axis.
			if (mMember.SemiRigidEnds.IsSemiRigid(0, GlobalDOF.RY))
				InsertVisual(0, SupportDOFs.RY);

			if (mMember.SemiRigidEnds.IsSemiRigid(0, GlobalDOF.RZ))
				InsertVisual(0, SupportDOFs.RZ);

			if (mMember.SemiRigidEnds.IsSemiRigid(1, GlobalDOF.RY))
				InsertVisual(1, SupportDOFs.RY);

			if (mMember.SemiRigidEnds.IsSemiRigid(1, GlobalDOF.RZ))
				InsertVisual(1, SupportDOFs.RZ);

			// An end zone adds a bar sized by its zone width; a zone type of None draws nothing.
			if (mMember.EndZone1 != EndZoneType.None)
				InsertVisual(0, SupportDOFs.DX, mMember.EndZoneWidth1);

			if (mMember.EndZone2 != EndZoneType.None)
				InsertVisual(1, SupportDOFs.DX, mMember.EndZoneWidth2);

            // The picture view gets the line-view group itself, not a copy, so both views show the
            // same models.
            pictureViewVisuals = lineViewVisuals;
			base.RefreshGeometry();
		}

		/// <summary>
		/// zeroBasedEnd picks Node1 when it is 0 and Node2 for any other value; direction picks
		/// both the mesh and the axis it is aligned to; zoneWidth is passed only for end zones.
		/// </summary>
		private void InsertVisual(int zeroBasedEnd, SupportDOFs direction, double zoneWidth = 0)
		{
            GeometryModel3D model = new GeometryModel3D();
			Point3D p;
			Vector3D offset;
			// The offset points from the node into the member: along +LocalX at the start and
			// along −LocalX at the end.
			if (zeroBasedEnd == 0)
			{
				p = new Point3D(mMember.Node1.X, mMember.Node1.Y, mMember.Node1.Z);
				offset = new Vector3D(mMember.LocalX.X, mMember.LocalX.Y, mMember.LocalX.Z);
			}
			else
			{
				p = new Point3D(mMember.Node2.X, mMember.Node2.Y, mMember.Node2.Z);
				offset = new Vector3D(-mMember.LocalX.X, -mMember.LocalX.Y, -mMember.LocalX.Z);
			}
            // RY rings get their normal along LocalY and RZ rings along LocalZ, while end-zone
            // bars (DX) run along LocalX.
            Vector3D dir;
			if (direction == SupportDOFs.DX || direction == SupportDOFs.RX)
				dir = new Vector3D(mMember.LocalX.X, mMember.LocalX.Y, mMember.LocalX.Z);
			else if (direction == SupportDOFs.DY || direction == SupportDOFs.RY)
				dir = new Vector3D(mMember.LocalY.X, mMember.LocalY.Y, mMember.LocalY.Z);
			else
				dir = new Vector3D(mMember.LocalZ.X, mMember.LocalZ.Y, mMember.LocalZ.Z);
			// A bar is centred half its width in from the node, so it spans from the node to the
			// zone end, while a ring sits one pixel radius in. Example: width 12 at end 1 with a
			// unit LocalX gives an offset of −6·LocalX.
			if (zoneWidth > 0)
				offset *= zoneWidth / 2;
			else
				offset *= semiRigidEndRadiusPixelLength;

			// Translational DOFs get the bar mesh and rotational ones the ring; each model
			// references the shared mesh rather than a copy.
			if (direction == SupportDOFs.DX || direction == SupportDOFs.DY || direction == SupportDOFs.DZ)
			{
				model.Geometry = UnitBar;
				CreateEndZoneTransform(model, p, offset, dir, zoneWidth);
			}
			else
			{
				model.Geometry = UnitCircle;
				CreateSemiRigidTransform(model, p, offset, dir, zoneWidth);
			}

            model.Material = Material;
			LineViewVisuals.Children.Add(model);
		}

		public Model3DGroup LineViewVisuals { get { return lineViewVisuals; } }

        /// <summary>
        /// Builds l1 = [offset translation when needed, scale, identity scale in the pixel case,
        /// l2], where l2 = [alignment rotation, beta-angle rotation, node translation].
        /// </summary>
        private void CreateEndZoneTransform(GeometryModel3D model, Point3D p, Vector3D offset, Vector3D direction, double length = 0)
        {
            Transform3DGroup l1Transform = new Transform3DGroup();

            bool hasScaleTransform = false;
            if (length > 0)
            {
                // Positive length gives a world-sized bar: mSize square in cross-section and
                // length long along local Z, which the rotation turns onto the member axis.
                ScaleTransform3D l1Scale = new ScaleTransform3D(mSize, mSize, length);
                l1Scale.Freeze();
                l1Transform.Children.Add(l1Scale);
            }
            else
            {
                // Zero length gives a pixel-sized bar, which needs a valid pixel size; the
                // identity scale after it and hasScaleTransform mark this case for
                // RegisterAllTransformation.
                Debugging.AssertCondition((BaseGraphics.PixelSize > 0), "No PixelSize");
                ScaleTransform3D l1Scale = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, BaseGraphics.PixelSize);
                l1Scale.Freeze();
                l1Transform.Children.Add(l1Scale);
                l1Transform.Children.Add(BaseVisual3D.IdentityScaleTransform);
                hasScaleTransform = true;
            }

            Transform3DGroup l2Transform = new Transform3DGroup();
            IXRARIX.Core.Geometry.Vector3D startDir = new IXRARIX.Core.Geometry.Vector3D(0, 0, 1);
            IXRARIX.Core.Geometry.Vector3D endDir = new IXRARIX.Core.Geometry.Vector3D(direction.X, direction.Y, direction.Z);
            endDir.Normalize();
            // The dot product is the cosine between +Z and the target axis, and it selects one of
            // three rotation cases.
            double vectorDot = startDir.Dot(endDir);

            // Calculate the member end's transformation
            RotateTransform3D offsetRotation = new RotateTransform3D();
            // When the axis is already +Z, the default RotateTransform3D is kept, which applies no
            // rotation.
            if (!DoubleUtility.Equals(vectorDot, 1))
            {
                IXRARIX.Core.Geometry.Vector3D rotationAxis = new IXRARIX.Core.Geometry.Vector3D();
                QuaternionRotation3D q3;
                // For near-opposite axes the normalisation below would be close to zero, so a
                // fixed half-turn is used: (1,0,0)×(0,0,1) is (0,−1,0), and the quaternion
                // (0,−1,0,0) turns +Z into −Z.
                if (vectorDot < -0.999)
                {
                    rotationAxis = new IXRARIX.Core.Geometry.Vector3D(1, 0, 0).Cross(startDir);
                    q3 = new QuaternionRotation3D(new Quaternion(rotationAxis.X, rotationAxis.Y, rotationAxis.Z, 0));
                }
                else
                {
                    // Shortest-arc quaternion: with s = sqrt(2(1+dot)), q = (cross/s, s/2).
                    // Example: target (1,0,0) gives dot 0, cross (0,1,0) and s ≈ 1.414, so q ≈
                    // (0,0.707,0,0.707), a quarter turn about Y taking +Z to +X.
                    rotationAxis = startDir.Cross(endDir);
                    double normalization = Math.Sqrt((1.0 + vectorDot) * 2.0);
                    double invNormalization = 1.0 / normalization;
                    q3 = new QuaternionRotation3D(new Quaternion(rotationAxis.X * invNormalization, rotationAxis.Y * invNormalization, rotationAxis.Z * invNormalization, normalization / 2.0));
                }
                offsetRotation = new RotateTransform3D(q3);
            }
            l2Transform.Children.Add(offsetRotation);

            // Beta Angle Check
            Point3D n1 = new Point3D(mMember.Node1.X, mMember.Node1.Y, mMember.Node1.Z);
            Point3D n2 = new Point3D(mMember.Node2.X, mMember.Node2.Y, mMember.Node2.Z);
            // Added after the alignment rotation, and handed that rotation along with the member
            // nodes and LocalY.
            l2Transform.Children.Add(VisualTransform.BetaAngleRotationTransform(n1, n2, mMember.LocalY, offsetRotation));

            // The offset is mapped back through the scale and both rotations and applied first, so
            // once those transforms run it becomes the offset computed in InsertVisual.
            if (DoubleUtility.NotZero(offset.X) || DoubleUtility.NotZero(offset.Y) || DoubleUtility.NotZero(offset.Z))
            {
                Transform3DGroup newGroup = new Transform3DGroup();
                newGroup.Children.Add(l1Transform);
                newGroup.Children.Add(l2Transform);
                // The node translation is not yet in l2, so the inverse covers only scale and
                // rotation and the offset stays relative to the node.
                Point3D offPoint = newGroup.Inverse.Transform(new Point3D(offset.X, offset.Y, offset.Z));

                // Inserting at index 0 moves the identity scale from index 1 to index 2, which is
                // why the two branches below pass 2 and 1.
                l1Transform.Children.Insert(0, new TranslateTransform3D(offPoint.X, offPoint.Y, offPoint.Z));

                // add the offset to the scale since we need hidden line offset for the offset
                if (hasScaleTransform)
                    RegisterAllTransformation(model, 2);
            }
            else
            {
                // no offset we need to register only scale transformation
                if (hasScaleTransform)
                    RegisterAllTransformation(model, 1);
            }

            // Translation to the node comes last, so all scaling and rotation happen about the
            // origin.
            l2Transform.Children.Add(new TranslateTransform3D(p.X, p.Y, p.Z));

            // Freezing makes l2 unmodifiable, so it must be complete before this call; l1 stays
            // unfrozen and becomes the model's transform.
            l2Transform.Freeze();
            l1Transform.Children.Add(l2Transform);

            model.Transform = l1Transform;
		}


        /// <summary>
        /// Same chain as CreateEndZoneTransform, but without the beta-angle step, with an identity
        /// scale leading l2, and with the offset mapped back through l2 alone.
        /// </summary>
        private void CreateSemiRigidTransform(GeometryModel3D model, Point3D p, Vector3D offset, Vector3D direction, double length = 0)
        {
            Transform3DGroup l1Transform = new Transform3DGroup();

            bool hasScaleTransform = false;
            if (length > 0)
            {
                ScaleTransform3D l1Scale = new ScaleTransform3D(mSize, mSize, length);
                l1Scale.Freeze();
                l1Transform.Children.Add(l1Scale);
            }
            else
            {
                Debugging.AssertCondition((BaseGraphics.PixelSize > 0), "No PixelSize");
                ScaleTransform3D l1Scale = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, BaseGraphics.PixelSize);
                l1Scale.Freeze();
                l1Transform.Children.Add(l1Scale);
                l1Transform.Children.Add(BaseVisual3D.IdentityScaleTransform);
                hasScaleTransform = true;
            }

            Transform3DGroup l2Transform = new Transform3DGroup();
            l2Transform.Children.Add(BaseVisual3D.IdentityScaleTransform);
            IXRARIX.Core.Geometry.Vector3D startDir = new IXRARIX.Core.Geometry.Vector3D(0, 0, 1);
            IXRARIX.Core.Geometry.Vector3D endDir = new IXRARIX.Core.Geometry.Vector3D(direction.X, direction.Y, direction.Z);
            endDir.Normalize();
            double vectorDot = startDir.Dot(endDir);

            // Calculate the member end's transformation
            if (DoubleUtility.Equals(vectorDot, 1))
            {
                l2Transform.Children.Add(Transform3D.Identity);
            }
            else
            {
                IXRARIX.Core.Geometry.Vector3D rotationAxis = new IXRARIX.Core.Geometry.Vector3D();
                QuaternionRotation3D q3;
                if (vectorDot < -0.999)
                {
                    rotationAxis = new IXRARIX.Core.Geometry.Vector3D(1, 0, 0).Cross(startDir);
                    q3 = new QuaternionRotation3D(new Quaternion(rotationAxis.X, rotationAxis.Y, rotationAxis.Z, 0));
                }
                else
                {
                    rotationAxis = startDir.Cross(endDir);
                    double normalization = Math.Sqrt((1.0 + vectorDot) * 2.0);
                    double invNormalization = 1.0 / normalization;
                    q3 = new QuaternionRotation3D(new Quaternion(rotationAxis.X * invNormalization, rotationAxis.Y * invNormalization, rotationAxis.Z * invNormalization, normalization / 2.0));
                }
                l2Transform.Children.Add(new RotateTransform3D(q3));
            }

            // The offset goes back through l2 only, so the inserted translation is still
            // multiplied by the pixel scale in l1. Example: radius 10 px, PixelSize 0.05 and a
            // unit LocalX put the ring centre 0.5 world units in from the node.
            if (DoubleUtility.NotZero(offset.X) || DoubleUtility.NotZero(offset.Y) || DoubleUtility.NotZero(offset.Z))
            {
                Point3D offPoint = l2Transform.Inverse.Transform(new Point3D(offset.X, offset.Y, offset.Z));
                // Inserting at index 0 moves the pixel scale from index 0 to index 1, matching the
                // index each branch passes.
                l1Transform.Children.Insert(0, new TranslateTransform3D(offPoint.X, offPoint.Y, offPoint.Z));
                // add the offset to the scale since we need hidden line offset for the offset
                RegisterAllTransformation(model, 1);
            }
            else
            {
                // no offset we need to register only scale transformation
                if (hasScaleTransform)
                    RegisterAllTransformation(model, 0);
            }

            // Node translation is appended after the inverse was taken, so it does not affect the
            // offset.
            l2Transform.Children.Add(new TranslateTransform3D(p.X, p.Y, p.Z));

            l2Transform.Freeze();
            l1Transform.Children.Add(l2Transform);

            model.Transform = l1Transform;

        }

        public override string FlyOverText
        {
            get
            {
                // Lists both ends' zone types, appending a width only for Rigid zones, shown in
                // the small length unit.
                string toReturn = "Endzones For Member: " + mMember.Name;
                toReturn += "\n Start: " + mMember.EndZone1.ToString();
                if (mMember.EndZone1 == EndZoneType.Rigid)
                    toReturn += ", Width: " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_SMALL_UNIT, mMember.EndZoneWidth1);
                toReturn += "\n End: " + mMember.EndZone2.ToString();
                if (mMember.EndZone2 == EndZoneType.Rigid)
                    toReturn += ", Width: " + Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_SMALL_UNIT, mMember.EndZoneWidth2);
                return toReturn;
            }
        }
    }
}
