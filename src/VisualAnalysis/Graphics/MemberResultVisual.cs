/*
 * Draws one member's analysis result in the 3D view. The member's sampled, deflected centre line
 * is shown as a meshed solid in picture view, or as a chain of line segments in line view. Texture
 * coordinates colour that geometry by result value, and an optional filled diagram with stripe
 * lines can be overlaid on it. RefreshGeometry first calls SetupGeometry, which fills
 * sectionOffsets and sectionRatios; SetTexture, OverlayDiagram and Text all index into those
 * lists, so they depend on it having run. Diagram sizes, colours and materials are static, so
 * every instance shares them, and they are rebuilt from preferences when the preferences-changed
 * event fires.
 */
using System;
using System.Collections.Generic;   
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using System.Windows;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.UI.Utilities;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Results;

using IXRARIX.VisualAnalysis.Management;
using static IXRARIX.VisualAnalysis.Data.VAColors;
using static IXRARIX.UI.Graphics.GraphicObjectLayer;

namespace IXRARIX.VisualAnalysis.Graphics
{
	public class MemberResultVisual : VABaseVisual3D
	{
		/// <summary>
		/// Loaded from VAGraphicSizes by UpdateStaticObjects and shared by all instances.
		/// </summary>
		public static int diagramLineSize;
		/// <summary>
		/// Height of a full diagram in pixels; OverlayDiagram multiplies each interpolated fraction
		/// by it, and the PixelSize scale then turns pixels into model units.
		/// </summary>
		public static int diagramPixelSize;
		/// <summary>
		/// Number of equal sampling steps along the member; the constructor replaces the default of
		/// 7 with a value scaled by model size and clamped.
		/// </summary>
		int nDivisions   = 7;
		public static Color diagramColor;
		public static Color diagramStripeColor;

		/// <summary>
		/// Loads the static sizes, colours and materials the first time any instance initializes;
		/// after that, only the preferences-changed event refreshes them.
		/// </summary>
		protected override void InitializeClass()
		{
			if(!classHasBeenInitialized)
			{
				UpdateStaticObjects();
			}
            classHasBeenInitialized = true;
        }

        private static bool classHasBeenInitialized = false;

        /// <summary>
        /// Subscribed in the static constructor, so every preferences change rebuilds the shared
        /// materials for all instances at once.
        /// </summary>
        private static void OnPreferencesChange(object sender, EventArgs args)
		{
			UpdateStaticObjects();
		}


		/// <summary>
		/// Builds initial materials from the static colour fields and subscribes to preference
		/// changes. UpdateStaticObjects replaces these materials with ones built from the loaded
		/// preference colours.
		/// </summary>
		static MemberResultVisual()
		{
			mDiagramFill = new DiffuseMaterial(new SolidColorBrush(diagramColor));

			mDiagramLineMaterial = new DiffuseMaterial(new SolidColorBrush(diagramStripeColor));
			BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
		}

		/// <summary>
		/// Reads sizes and colours from preferences and rebuilds the shared materials and the
		/// rigid-link identity transform. Existing diagram models keep their old material until
		/// SetMaterial reassigns it.
		/// </summary>
		public static void UpdateStaticObjects()
		{
			diagramLineSize = VAGraphicSizes.ResultMemberLineSize;
			diagramPixelSize = VAGraphicSizes.ResultMemberAreaSize;
			diagramColor = ResultMemberFillColorPreference.ColorValue.ToMediaColor();
			diagramStripeColor = ResultMemberStripeColorPreference.ColorValue.ToMediaColor();

			// The fill brush is drawn at 80% opacity, so the member stays visible through the
			// diagram. Both materials are frozen because every instance shares them.
			mDiagramFill = new DiffuseMaterial(new SolidColorBrush(diagramColor) { Opacity = 0.8 });
			mDiagramFill.Freeze();

			mDiagramLineMaterial = new DiffuseMaterial(new SolidColorBrush(diagramStripeColor));
			mDiagramLineMaterial.Freeze();

			// One shared instance is used as both the line-view and picture-view transform of
			// every rigid link.
			IdentityTransform = new VisualTransform();
		}

		private MemberResult mResult;
		private Member mMember;
		/// <summary>
		/// Texture values clamped to 0.01..0.99, one per section point. SetTexture stores them only
		/// when a brush is passed, and RefreshGeometry reapplies them after geometry is rebuilt.
		/// </summary>
		private double[] mTextures;
		/// <summary>
		/// Longest side of the section outline; Text uses it as label line spacing in picture view.
		/// </summary>
		protected double maxMemberDimension;
		
		
		
        /// <summary>
        /// World positions of the sampled section points, each moved by its amplified global
        /// displacement. A list with n entries describes n-1 segments.
        /// </summary>
        private List<Point3D> sectionOffsets = new List<Point3D>();
		/// <summary>
		/// Holds the filled diagram faces and stripe line groups; OverlayDiagram replaces its
		/// children, and RefreshGeometry attaches it to the current view's visuals.
		/// </summary>
		private Model3DGroup mDiagram = new Model3DGroup();

		// diagram suff
		private static DiffuseMaterial mDiagramFill;
        private static DiffuseMaterial mDiagramLineMaterial;

        /// <summary>
        /// Picks the member colour and writes it into the brushes of the MemberVisual preferences
        /// object, which is static and shared. The colour is the rigid-link colour for rigid links,
        /// the material colour in picture view, and the plain member colour otherwise. The brush is
        /// replaced only when the colour differs, or always for rigid links, so unchanged members
        /// reuse the existing brush.
        /// </summary>
        protected override PreferenceData Preferences
        {
            get
            {
                if(mMember != null)
                {
                    Color color;

                    if(mMember.IsARigidLink)
                    {
                        color = MemberVisual.rigidLinkColor;
                    }
                    else if (DrawingQuality == DrawingQualityType.PICTURE_VIEW_QUALITY)
                    {
                        color = mMember.Material.Color.ToMediaColor();
                    }
                    else
                    {
                        color = MemberVisual.memberColor;
                    }

                    if (MemberVisual.memberPreferences.NormalBrush.Color != color || mMember.IsARigidLink)
                    {
						MemberVisual.memberPreferences.NormalBrush = new SolidColorBrush(color);
                        MemberVisual.memberPreferences.LineBrush = MemberVisual.memberPreferences.NormalBrush;
                    }
                }

                return MemberVisual.memberPreferences;
            }
        }

        private static IXRARIX.UI.Graphics.VisualTransform IdentityTransform = null;
		
        /// <summary>
        /// Caches the member and its section size, then sets the sampling density and the view
        /// transforms. The project, its mesh results and the member's section must be available at
        /// construction time.
        /// </summary>
        public MemberResultVisual(MemberResult mr, GraphicObjectLayer layer)
			: base(mr, BaseVisual3D.VisualObjectType.RESULT_OBJECT, layer)
		{
			mResult = mr;
			mMember = mResult.ModelObject;
			maxMemberDimension = mMember.Section.DrawingGeometry.OutlinePolygon(0).LongestSide;
            // One more than the number of extra result ratios on this member, so each additional
            // result location raises the sample count.
            int resultCount = VA.Controller.Project.MemberMeshResults.Results(mMember.ID).Count() + 1;
            // The truncation to int happens before multiplying by resultCount. For example, with
            // 100 members and 2 result ratios: (750-100)*0.029 = 18.85, truncated to 18, and 18*3
            // = 54, which lies inside the 21..60 limits. With 700 members the result is 1*3 = 3,
            // which is raised to 21. Models with over 750 members give a negative count, which the
            // minimum also corrects.
            nDivisions = (int)((750 - VA.Controller.Project.Model.Members.Count()) * .029) * resultCount;
            if (nDivisions < 7 * resultCount)// set minimum && maximum limit
            {
                nDivisions = 7 * resultCount;
            }
            else if(nDivisions > 20 * resultCount)
            {
                nDivisions = 20 * resultCount;
            }

            // Rigid links get the shared identity transform instead of the pixel-sized line and
            // shape transforms.
            if (mMember.IsARigidLink)
			{
				this.lineViewTransform = IdentityTransform;
				this.pictureViewTransform = IdentityTransform;
			}
			else
			{
				this.lineViewTransform = new IXRARIX.UI.Graphics.VisualTransform(
					IXRARIX.UI.Graphics.VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM
					| IXRARIX.UI.Graphics.VisualTransform.ETTransformType.LINE_TRANSFORM
					| IXRARIX.UI.Graphics.VisualTransform.ETTransformType.OFFSET_TRANSFORM
					| IXRARIX.UI.Graphics.VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);

				this.pictureViewTransform = new IXRARIX.UI.Graphics.VisualTransform(
					IXRARIX.UI.Graphics.VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM
					| IXRARIX.UI.Graphics.VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER
					| IXRARIX.UI.Graphics.VisualTransform.ETTransformType.OFFSET_TRANSFORM);
			}
		}

		/// <summary>
		/// Ratios along the member (0..1) matching sectionOffsets entry for entry; this includes
		/// result ratios inserted between the uniform steps.
		/// </summary>
		public IReadOnlyList<double> SectionRatios
		{
			get { return sectionRatios; }
		}

		public string MemberName
		{
			get { return mMember.Name; }
		}

		public Member Member
		{
			get { return mMember; }
		}

		public List<Point3D> SectionOffsets
		{
			get { return sectionOffsets; }
		}


		/// <summary>
		/// Swaps in a new result. Clearing sectionOffsets and zeroing the last amplification makes
		/// the next SetupGeometry resample, even if the amplification factor is unchanged.
		/// </summary>
		public override void UpdateResult(Result r)
        {
            mResult = r as MemberResult;
            mLastDisplacementAmplification = 0;

            sectionOffsets.Clear();

            dataObject = r;
        }

		private List<VisualTransform> lineTransforms = new List<VisualTransform>();
		private List<double> sectionRatios = new List<double>();
		private MemberShapeController.ShapeOutlineData mOutline;
		/// <summary>
		/// Amplification used for the current sectionOffsets. Reset sets it to -1, and UpdateResult
		/// clears the offsets; either one forces a resample.
		/// </summary>
		private double mLastDisplacementAmplification = 0;
		/// <summary>
		/// Samples the member at nDivisions+1 evenly spaced ratios and inserts result ratios that
		/// fall strictly inside a step. Each sample is the member's offset point plus its global
		/// displacement times the amplification factor. Clearing the child visuals at the end makes
		/// RefreshGeometry rebuild the meshes from the new points.
		/// </summary>
		private void SetupGeometry()
		{
			double displacementSize = DisplacementAmplificationFactor;

			// if we have section offsets and the displacement amplification factor is the same,
			// we don't need to refresh the geometry
			if (DoubleUtility.Equals(displacementSize, mLastDisplacementAmplification) && sectionOffsets.Count > 0)
				return;

			sectionOffsets.Clear();
			sectionRatios.Clear();

			MemberMeshResult memberMesh = VA.Controller.Project.MemberMeshResults;
			// The lists have already been cleared, so a member with a negative ID ends with no
			// sections; the cache check then fails on every call and sampling is retried each
			// time.
			if (mMember.ID < 0)
				return;

			// Near-duplicate ratios are merged with the tolerance comparer, and the rest are
			// sorted so that First below returns the smallest ratio inside each step.
			var resultRatios = memberMesh.Results(mMember.ID).Distinct(DoubleUtility.EqualityComparer)
										 .OrderBy(r => r)
										 .ToList();
			double lastRatio = 0;
			for (int i = 0; i <= nDivisions; i++)
			{
				double ratio = (double)i / (double)nDivisions;


				// Only one result ratio is handled per step. Any others inside the same step end
				// up below lastRatio after it advances, so they are never inserted. A ratio equal
				// to a step point is not strictly inside a step, so it is not added twice.
				if (resultRatios != null && resultRatios.Count > 0 && resultRatios.Any(r => r > lastRatio && r < ratio))
				{
					double ratior = resultRatios.First(r => r > lastRatio && r < ratio);
					// The ratio is inserted only if it is more than 0.01 from both neighbouring
					// step points. For example, with nDivisions 10, a ratio of 0.25 lands between
					// 0.2 and 0.3 with gaps of 0.05 and is kept. A ratio of 0.305 sits 0.005 from
					// 0.3 and is dropped.
					if (ratior - lastRatio > 0.01 && ratio - ratior > 0.01)
					{

						Core.Geometry.Point3D point0 = mMember.OffsetPointAtRatio(ratior,
																				  VA.Controller.Project.Criteria.BeamTopAtNodes,
																				  VA.Controller.Project.Criteria.IgnoreOffsets,
																				  VA.Controller.Project.Criteria.VerticalDirection);


						var dxm0 = mResult.ValueAtRatio(Core.Engineering.Results.MemberDisplacement.GlobalDX, ratior);
						var dym0 = mResult.ValueAtRatio(Core.Engineering.Results.MemberDisplacement.GlobalDY, ratior);
						var dzm0 = mResult.ValueAtRatio(Core.Engineering.Results.MemberDisplacement.GlobalDZ, ratior);

						var offset0 = new Point3D(point0.X + dxm0 * displacementSize, point0.Y + dym0 * displacementSize, point0.Z + dzm0 * displacementSize);

						sectionOffsets.Add(offset0);
						sectionRatios.Add(ratior);
					}
					// The ratio is removed whether or not it was inserted, so later steps do not
					// test it again.
					resultRatios.Remove(ratior);
				}


				Core.Geometry.Point3D point = mMember.OffsetPointAtRatio(ratio,
																		VA.Controller.Project.Criteria.BeamTopAtNodes,
																		VA.Controller.Project.Criteria.IgnoreOffsets,
																		VA.Controller.Project.Criteria.VerticalDirection);


				var dxm = mResult.ValueAtRatio(Core.Engineering.Results.MemberDisplacement.GlobalDX, ratio);
				var dym = mResult.ValueAtRatio(Core.Engineering.Results.MemberDisplacement.GlobalDY, ratio);
				var dzm = mResult.ValueAtRatio(Core.Engineering.Results.MemberDisplacement.GlobalDZ, ratio);

				var offset = new Point3D(point.X + dxm * displacementSize, point.Y + dym * displacementSize, point.Z + dzm * displacementSize);
				
				sectionOffsets.Add(offset);
				sectionRatios.Add(ratio);
				lastRatio = ratio;
			}
			mLastDisplacementAmplification = displacementSize;
			// Both view containers are emptied so RefreshGeometry's Count < 1 checks rebuild them
			// from the new points. If the early cache return was taken, this line is not reached
			// and the existing visuals stay.
			pictureViewVisuals.Children.Clear();
			lineViewVisuals.Children.Clear();
		}

		/// <summary>
		/// Resamples as needed, then builds whichever view is missing. Picture view gets one
		/// outline mesh with end caps. Line view, and rigid links in every mode, get one unit-line
		/// model per segment. The diagram group is then added and the stored texture is reapplied.
		/// </summary>
		protected override void RefreshGeometry()
		{
			SetupGeometry();
			Transform.Freeze();
			if (DrawingQuality == DrawingQualityType.PICTURE_VIEW_QUALITY
				&& pictureViewVisuals.Children.Count < 1
				&& !mMember.IsARigidLink)
			{

				Model3DGroup group = new Model3DGroup();
				// Each mesh vertex's offset index, stored in mOutline, links it back to a section
				// point; SetTexture uses that link to colour the solid.
				mOutline = MemberShapeController.GetOutlineInformation(mMember, sectionOffsets);

				GeometryModel3D model3d = new GeometryModel3D();
				model3d.Geometry = mOutline.MeshGeometryWithEnds;
				model3d.Material = this.Material;
				model3d.Transform = Transform3D.Identity;
				group.Children.Add(model3d);
				pictureViewVisuals.Children.Clear();
				pictureViewVisuals.Children.Add(group);
				// The outline mesh goes in first, at index 0, because SetTexture reads
				// pictureViewVisuals.Children[0] as the member geometry.
				pictureViewVisuals.Children.Add(mDiagram);
			}
			else if ( (DrawingQuality != DrawingQualityType.PICTURE_VIEW_QUALITY
					   && lineViewVisuals.Children.Count < 1 )
					   || mMember.IsARigidLink)
			{
				// Rigid links take this branch on every refresh, even in picture view. In that
				// case the segments and the diagram are also put into the picture-view visuals so
				// they show there.
				bool alreadyInPictureView = mMember.IsARigidLink
										 &&
					DrawingQuality == DrawingQualityType.PICTURE_VIEW_QUALITY;
				
				if (alreadyInPictureView)
				{
					pictureViewVisuals.Children.Clear();
				}
				lineViewVisuals.Children.Clear();

				lineTransforms.Clear();

				for (int i = 0; i < sectionOffsets.Count - 1; i++)
				{
					Point3D start = sectionOffsets[i];
					Point3D end = sectionOffsets[i + 1];

					Vector3D line = new Vector3D(end.X - start.X, end.Y - start.Y, end.Z - start.Z);
					// The length used for scaling is at least the section's longest side, so very
					// short segments still get a visible extension.
					double lineLength = Math.Max(line.Length, mMember.Section.DrawingGeometry.OutlinePolygon(0).LongestSide);
					line.Normalize();
					// Despite the name, start moves backward and end moves forward along the
					// segment, so each segment is lengthened and overlaps its neighbours. The
					// fraction grows with the model-size factor: 0.001 below 0.01, 0.0033 from
					// 0.01, 0.0075 from 0.1 and 0.01 from 1.
					double stupidShrinkPercentage = 0.001;

					if (VAResultFilter.Filter.ModelSizeBasedDisplacementFactor >= 0.01)
					{
						stupidShrinkPercentage = 0.0033;
					}

					if (VAResultFilter.Filter.ModelSizeBasedDisplacementFactor >= 0.1)
					{
						stupidShrinkPercentage = 0.0075;
					}
					if (VAResultFilter.Filter.ModelSizeBasedDisplacementFactor >= 1)
					{
						stupidShrinkPercentage = 0.01;
					}

					// For example, a 2-unit segment with a 0.5 section side and a factor of 0.2 is
					// extended by 0.0075*2 = 0.015 at each end.
					double shrinkLength = stupidShrinkPercentage * lineLength;

					start.X -= shrinkLength * line.X;
					start.Y -= shrinkLength * line.Y;
					start.Z -= shrinkLength * line.Z;

					end.X += shrinkLength * line.X;
					end.Y += shrinkLength * line.Y;
					end.Z += shrinkLength * line.Z;

					VisualTransform trans = new VisualTransform(
						VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM
						| VisualTransform.ETTransformType.LINE_TRANSFORM
						| VisualTransform.ETTransformType.OFFSET_TRANSFORM
						| VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);

					// Each segment's transform is also registered with the base class's extra
					// transforms.
					additionalVisualTransforms.Add(trans);

					trans.UpdateLineLocation(
						start,
						end,
						MemberVisual.SectionToMemberLocalY(mMember),
						false,
						VAResultFilter.Filter.ShowMemberShrink && (i == 0 || i == sectionOffsets.Count - 1),
						1D);

					GeometryModel3D model3d = new GeometryModel3D();
					MeshGeometry3D mesh3d = new MeshGeometry3D();
					// Every segment reuses the UnitLine positions and indices; the segment
					// transform places and scales it between start and end.
					mesh3d.Positions = UnitLine.Positions;
					mesh3d.TriangleIndices = UnitLine.TriangleIndices;

					model3d.Geometry = mesh3d;
					model3d.Material = this.Material;
					model3d.Transform = trans.Transform;
					lineViewVisuals.Children.Add(model3d);
					// Kept so UpdateSelection can reach each segment's transform in line view.
					lineTransforms.Add(trans);
					if(alreadyInPictureView)
					{
						pictureViewVisuals.Children.Add(model3d);
					}

				}

				lineViewVisuals.Children.Add(mDiagram);
				if(alreadyInPictureView)
				{
					pictureViewVisuals.Children.Add(mDiagram);
				}
			}

			// Reapplies the stored colouring to the rebuilt meshes. The brush argument is null, so
			// the current brush and mTextures are left as they are.
			if (mTextures != null && this.mGradientBrush != null)
			{
				SetTexture(mTextures, null);
			}
			base.RefreshGeometry();
		}

		/// <summary>
		/// Returns the unit normal of the plane through three points, or null when
		/// Plane3D.GetNormal gives no normal.
		/// </summary>
		private static Vector3D? TryGetNormal(Point3D pt1, Point3D pt2, Point3D pt3)
		{
			var nm = Core.Geometry.Plane3D.GetNormal(pt1.ToIXRARIXPoint3D(), pt2.ToIXRARIXPoint3D(), pt3.ToIXRARIXPoint3D());
			if (nm != null)
			{
				var vec = new Vector3D(nm.X, nm.Y, nm.Z);
				vec.Normalize();
				return vec;
			}
			return null;
		}

		/// <summary>
		/// No action here; the transforms are set in the constructor and in RefreshGeometry.
		/// </summary>
		protected override void SetTransformation(ETGraphicChangeType type)
		{

		}

		/// <summary>
		/// Maps one value per section point to texture u coordinates of the current view's meshes;
		/// v is always 0.5. When a brush is given, values are clamped to 0.01..0.99 in place, which
		/// also changes the caller's array, stored in mTextures, and the brush is swapped in at the
		/// end.
		/// </summary>
		public void SetTexture(double[] values, Brush brush = null)
		{
			int lineCount = this.sectionOffsets.Count - 1;

			// Returns with no change unless there is exactly one value per section point. For
			// example, 8 section points need 8 values.
			if (values.Length != lineCount + 1)
				return;

			if (brush != null)
			{
				mTextures = new double[values.Length];
				for (int i = 0; i < values.Length; i++)
				{
					if (values[i] < 0.01)
						values[i] = 0.01;

					if (values[i] > 0.99)
						values[i] = 0.99;
					mTextures[i] = values[i];
				}
			}
			if (DrawingQuality == DrawingQualityType.PICTURE_VIEW_QUALITY)
			{
				if (this.pictureViewVisuals.Children.Count < 1)
					return;

				// Picture view needs the vertex-to-section map from the outline; without it, the
				// texture stays unchanged.
				if (mOutline.offsetIndex == null)
					return;

				Model3DGroup models = (Model3DGroup)this.pictureViewVisuals.Children[0];

				if (models == null)
					return;

				if (models.Children.Count != 1) // only model members not supported
					return;

				GeometryModel3D model = (GeometryModel3D)models.Children[0];

				if (model == null)
					return;

				MeshGeometry3D mesh = (MeshGeometry3D)model.Geometry;

				if (mesh == null)
					return;

				int pointCount = mesh.Positions.Count;

				// Every mesh vertex must have an entry in the map, or the coordinates would not
				// line up.
				if (mOutline.offsetIndex.Count != pointCount)
					return;

				Point[] points = new Point[pointCount];

				// For all results except fn, each vertex takes the stored value of its section
				// point. Vertices whose index falls outside mTextures keep the default (0,0)
				// point.
				if (VAResultFilter.Filter.MemberResult != VAResultFilter.MemberResultType.fn)
				{
					for (int i = 0; i < pointCount; i++)
					{
						if (mOutline.offsetIndex[i] < 0
							|| mOutline.offsetIndex[i] >= mTextures.Length)
							continue;

						points[i] = new Point(mTextures[mOutline.offsetIndex[i]], 0.5);
					}
				}
				else
				{
					// Fn colours each vertex from its own position in the section rather than from
					// one value per section, normalised against the load case's fn range.
					var result0 = this.GetCase();
					var range0 = result0 == null ? null : MemberNormal.GetRangeForFn(result0);
					if (range0 == null)
						return;
					var set = this.GetFnSet(	this.sectionRatios);

					for (int i = 0; i < pointCount; i++)
					{
						// The vertex's section index gives its ratio, and its section coordinates
						// pick the matching stress from the set. If no entry is found, MostExtreme
						// is used.
						double ratior = sectionRatios[mOutline.offsetIndex[i]];
						var point = mOutline.MeshGeometrySectionCoordinates[i];
						var result = GetFn(set, ratior, point, range0.MostExtreme);
						double range = range0.Max - range0.Min;
						// For example, with Min -10, Max 30 and a result of 10: (10 - (-10)) / 40
						// = 0.5. A zero-width range gives 0.5, and the result is clamped to
						// 0.01..0.99 like the stored values.
						var rat = DoubleUtility.IsZero(range) ? 0.5 : ((result - range0.Min) / range); 

						if (rat < 0.01)
							rat = 0.01;
						if (rat > 0.99)
							rat = 0.99;
						points[i] = new Point(rat, 0.5);
					}

				}

				mesh.TextureCoordinates = new PointCollection(points);

			}
			else
			{
				if (this.lineViewLines != null && this.lineViewVisuals.Children != null
					&& this.lineViewVisuals.Children.Count != lineCount)
					return;

				// Line view uses the passed values directly, not mTextures. Segment i runs from
				// values[i] to values[i+1].
				for (int index = 0; index < lineCount; index++)
				{
					Point startUVCoordinates = new Point(values[index], 0.5);
					Point endUVCoordinates = new Point(values[index + 1], 0.5);

					GeometryModel3D model = (GeometryModel3D)this.lineViewVisuals.Children[index];
					if (model == null)
						continue;

					MeshGeometry3D mesh = (MeshGeometry3D)model.Geometry;
					if (mesh == null)
						continue;

					double startValue = values[index];

					int pointCount = mesh.Positions.Count;

					List<Point> cordList = new List<Point>();

					// The first half of the unit-line positions gets the start value and the
					// second half gets the end value, giving each segment a gradient.
					cordList.AddRange(Enumerable.Repeat(startUVCoordinates, pointCount / 2));
					cordList.AddRange(Enumerable.Repeat(endUVCoordinates, pointCount / 2));

					mesh.TextureCoordinates = new PointCollection(cordList);
				}
			}
			if (brush != null)
			{
				ReplaceNormalBrush(brush);
			}
		}

		
		/// <summary>
		/// Computes fn at the given ratios and groups the results by ratio with the tolerance
		/// comparer, so lookups match ratios that are nearly equal.
		/// </summary>
		private Dictionary<double, FnResult[]> GetFnSet(IEnumerable<double> ratios)
		{
			return MemberNormal.CalcFn(mResult, ratios)
							   .GroupBy(x => x.Ratio, DoubleUtility.EqualityComparer)
							   .ToDictionary(x => x.Key, x => x.ToArray(), DoubleUtility.EqualityComparer);
		}

		/// <summary>
		/// Returns fn for the section point at this ratio, or the max fallback when the ratio has
		/// no entry.
		/// </summary>
		private static double GetFn(
            Dictionary<double, FnResult[]> set, double ratio, Point point, double max)
		{
			FnResult[] allResultsForRatio;
			if (!set.TryGetValue(ratio, out allResultsForRatio))
			{
				return max;
			}

			return GetFn(allResultsForRatio, ratio, point, max);
		}

		/// <summary>
		/// Matches the point by tolerant X and Y equality; if no result matches, the max fallback
		/// is returned.
		/// </summary>
		private static double GetFn(
            FnResult[] results, double ratio, Point point, double max)
		{
			return results.FirstOrDefault(result => DoubleUtility.Equals(result.X, point.X) 
                                                 && DoubleUtility.Equals(result.Y, point.Y))?.Fn ?? max;
		}

		/// <summary>
		/// Returns null when no project is open, and SetTexture then skips fn colouring.
		/// </summary>
		private ResultCase GetCase()
		{
			if (!VA.Controller.IsProjectOpen)
				return null;
			return VA.Controller.Project.FindCase(mResult);
		}

		/// <summary>
		/// Rebuilds the diagram overlay from one height fraction per section point. Result ratios
		/// split the member into spans, and each span gets a triangulated filled face plus six
		/// stripe lines. Faces are built in a local frame where Z is length and Y is height, then
		/// scaled, rotated onto the span chord and translated. localZ picks the member's local Z
		/// rather than local Y as the direction the diagram rises in.
		/// </summary>
		public void OverlayDiagram(double[] pixelSizeFractions, bool localZ)
        {
            int lineCount = sectionOffsets.Count - 1;

            // The old diagram is thrown away even when the input is rejected below, so a bad call
            // leaves no diagram.
            mDiagram.Children = new Model3DCollection(2);

            ClearPixelTransformations();

            if (pixelSizeFractions == null
                || pixelSizeFractions.Length != lineCount + 1
                || !sectionOffsets.Any())
                return;

            // Unlike SetupGeometry, near-duplicate ratios are not merged here. 0 and 1 are added
            // at the ends so the spans cover the whole member.
            List<double> resultRatios = VA.Controller.Project.MemberMeshResults.Results(mMember.ID).OrderBy(r => r).ToList();
            if (resultRatios == null || resultRatios.Count < 1)
            {
                resultRatios = new List<double>() { 0d, 1d };
            }
            else
            {
                resultRatios.Insert(0, 0d);
                resultRatios.Insert(resultRatios.Count, 1d);
            }
			// For example, result ratios {0.5} become 0, 0.5, 1, giving two spans: 0..0.5 and
			// 0.5..1.
			for (int c = 0; c < resultRatios.Count - 1; c++)
			{
                double start = resultRatios[c];
                double end = resultRatios[c + 1];
                //Construct diagram face
                var testXY = new Point[lineCount + 1];


                for (int i = 0; i <= lineCount; i++)
                {
                    // Each span reuses the full list of section ratios as its local 0..1 profile.
                    // For example, ratio 0.4 in span 0.25..0.5 reads the height at 0.25 + 0.4*0.25
                    // = 0.35.
                    double ratio = sectionRatios[i];
                    double ratioSection = start + ratio * (end - start);
                    testXY[i] =
                        new Point(
                            ratio,
                            InterpolateResult(ratioSection, pixelSizeFractions) * diagramPixelSize);
                }

                //Vexity changing problem
                // Use these triangles to check
                List<Point> newPoints;
                List<int> indices;

                try
                {
                    // A span whose profile cannot be triangulated is skipped, and the other spans
                    // are still drawn.
                    BaseVisual3D.CreateComplexTriangulatedPolygon(testXY, out newPoints, out indices);
                }
                catch
                {
                    continue;
                }

                Point3D[] points3D = new Point3D[newPoints.Count];
                for (int i = 0; i < newPoints.Count; i++)
                {
                    Point point = newPoints[i];
                    // Profile x becomes local Z, which is later scaled by span length, and profile
                    // height becomes local Y.
                    points3D[i] = new Point3D(0, point.Y, point.X);
                }

                Point3DCollection points = new Point3DCollection(points3D);
                Int32Collection triangles = new Int32Collection(indices);

                GeometryModel3D diagram = new GeometryModel3D();
                MeshGeometry3D diagramMesh = new MeshGeometry3D();
                diagramMesh.Positions = points;
                diagramMesh.TriangleIndices = triangles;

                diagram.Geometry = diagramMesh;

                // Span ends are found on the deflected polyline, so the diagram follows the
                // displaced shape.
                Point3D lineStart = InterpolateOffset(start, sectionOffsets);
                Point3D lineEnd = InterpolateOffset(end, sectionOffsets);


                var normal = new Vector3D(
                    lineEnd.X - lineStart.X,
                    lineEnd.Y - lineStart.Y,
                    lineEnd.Z - lineStart.Z);

                // Transform3DGroup applies its children in order: the pixel-to-model Y scale comes
                // first, then the placement group appended below.
                Transform3DGroup deNormalTransform = new Transform3DGroup();
                deNormalTransform.Children.Add(new ScaleTransform3D(1, BaseGraphics.PixelSize, 1));

                Transform3DGroup diagramTransform = new Transform3DGroup();
                diagramTransform.Children.Add(new ScaleTransform3D(1, 1, normal.Length)); //Scale length
                RotateTransform3D rotationTransform = VisualTransform.LineRotationTransform(lineStart, lineEnd);
                diagramTransform.Children.Add(rotationTransform);


                // The beta rotation turns the diagram's Y axis toward the member's local Y by
                // default, or toward local Z when localZ is set.
                if (!localZ)
				{
					diagramTransform.Children.Add(VisualTransform.BetaAngleRotationTransform(lineStart, lineEnd, mMember.LocalY, rotationTransform));
				}
				else
				{
					diagramTransform.Children.Add(VisualTransform.BetaAngleRotationTransform(lineStart, lineEnd, mMember.LocalZ, rotationTransform));
				}
				diagramTransform.Children.Add(new TranslateTransform3D(lineStart.X, lineStart.Y, lineStart.Z)); //Translate transform
				diagramTransform.Freeze();
				deNormalTransform.Children.Add(diagramTransform);
				diagram.Transform = deNormalTransform;

				this.RegisterYTransformation(diagram, 0);
				diagram.Material = mDiagramFill;
				diagram.BackMaterial = mDiagramFill;
				this.mDiagram.Children.Add(diagram);


				#region Vertical Lines

				//Construct vertical lines
				int resultLines = 5;
				// Two points transformed from the local origin and local +Y give the world
				// direction the diagram rises in; each stripe line is rotated along that
				// direction.
				Point3D testEndPoint = diagramTransform.Transform(new Point3D(0, 0, 0));
				Point3D testStartPoint = diagramTransform.Transform(new Point3D(0, 1, 0));

				Model3D[] lines = new Model3D[resultLines + 1];
				// The stripe count is resultLines + 1, giving six lines at 0, 0.2, ... 1 of the
				// span, which include both ends.
				var lineMesh = Line(new Point3D(0, 0, 0), new Point3D(0, 0, 1), BaseGraphics.PixelSize, 4);
				Core.Geometry.Point3D dumPoint = new Core.Geometry.Point3D(lineStart.X, lineStart.Y, lineStart.Z);
				Core.Geometry.Point3D dumPoint1 = new Core.Geometry.Point3D(lineEnd.X, lineEnd.Y, lineEnd.Z);
				var dumLine = new Core.Geometry.Line3D(dumPoint, dumPoint1);
				for (int i = 0; i <= resultLines; i++)
				{
					double ratio = (double)i / (double)resultLines;
					double ratioPos = start + (double)i / (double)resultLines * (end - start);
					var point = dumLine.PointAtRatio(ratio);

					GeometryModel3D scaledLineModel = new GeometryModel3D();
					MeshGeometry3D scaledLineMesh = new MeshGeometry3D();
					scaledLineMesh.Positions = lineMesh.Positions;
					scaledLineMesh.TriangleIndices = lineMesh.TriangleIndices;

					scaledLineModel.Geometry = scaledLineMesh;

					Transform3DGroup trans = new Transform3DGroup();
					ScaleTransform3D scaleLine = new ScaleTransform3D(BaseGraphics.PixelSize, BaseGraphics.PixelSize, BaseGraphics.PixelSize);
					scaleLine.Freeze();
					trans.Children.Add(scaleLine);

					Transform3DGroup lineTransform = new Transform3DGroup();
					// Each stripe is as long as the diagram height at its position, and it sits on
					// the straight chord between the span ends.
					lineTransform.Children.Add(new ScaleTransform3D(1, 1, InterpolateResult(ratioPos, pixelSizeFractions) * diagramPixelSize)); //Scale length
					lineTransform.Children.Add(VisualTransform.LineRotationTransform(testEndPoint, testStartPoint));
					lineTransform.Children.Add(Transform3D.Identity);
					lineTransform.Children.Add(new TranslateTransform3D(point.X, point.Y, point.Z));
					lineTransform.Freeze();
					trans.Children.Add(lineTransform);

					scaledLineModel.Transform = trans;

					// Stripe lines go through RegisterAllTransformation, while faces use
					// RegisterYTransformation.
					this.RegisterAllTransformation(scaledLineModel, 0);		
					scaledLineModel.Material = mDiagramLineMaterial;
					scaledLineModel.BackMaterial = mDiagramLineMaterial;

					lines[i] = scaledLineModel;
				}

				Model3DGroup lineGroup = new Model3DGroup();
				lineGroup.Children = new Model3DCollection(lines);
				mDiagram.Children.Add(lineGroup);

				#endregion Vertical Lines
			}
		}


		//Utility method for refining the result using interpolation
		public double InterpolateResult(double ratio, double[] points)
        {
            // Treats the array as values indexed by position, and LineResultExtensions.Interpolate
            // reads them at the given ratio.
            return LineResultExtensions.Interpolate(i => points[i], ratio, points.Length);
        }

		//Utility method for getting a point on a polyline given the ratio
		public Point3D InterpolateOffset(double ratio, IReadOnlyList<Point3D> points)
		{
			// Each coordinate is interpolated separately over the polyline's points, using the
			// same index-based scheme as InterpolateResult.
			double x = LineResultExtensions.Interpolate(i => points[i].X, ratio, points.Count);
			double y = LineResultExtensions.Interpolate(i => points[i].Y, ratio, points.Count);
			double z = LineResultExtensions.Interpolate(i => points[i].Z, ratio, points.Count);
			return new Point3D(x, y, z);
		}

		/// <summary>
		/// Returns one min/max label for the active member result, or nothing when no result type
		/// is active, extreme labels are off, or there are no sampled points.
		/// </summary>
		public override List<GraphicText> Text
		{
			get
			{
				List<GraphicText> gText = new List<GraphicText>();
                if (VAResultFilter.Filter.MemberResult != VAResultFilter.MemberResultType.None
                    && VAResultFilter.Filter.MemberResultExtremeLabels
                    && sectionOffsets.Any())
                {
                    var text = new IXRARIX.UI.Graphics.MemberText(
                        MemberCenterLine(mResult.ModelObject),
                        InterpolateOffset(0.5, sectionOffsets),
                        InterpolateOffset(0.25, sectionOffsets));

                    // The label's direction runs from the first to the last sampled point.
                    int count = sectionOffsets.Count - 1;

                    Core.Geometry.Vector3D vec = new Core.Geometry.Vector3D(
                        sectionOffsets[count].X - sectionOffsets[0].X,
                        sectionOffsets[count].Y - sectionOffsets[0].Y,
                        sectionOffsets[count].Z - sectionOffsets[0].Z);

                    if (DrawingQuality == DrawingQualityType.PICTURE_VIEW_QUALITY)
                    {
                        text.LineSpacing = maxMemberDimension;
                    }
                    else
                    {
                        text.LineSpacing = Preferences.PixelSize * BaseGraphics.PixelSize * 1.25;
                    }

                    text.Vector = vec;

                    text.Paragraph = new string[1];// max min
                    ETUnit resultUnit;
                    var resultRange = GetResultRange(VAResultFilter.Filter.MemberResult, out resultUnit);
                    var min = Unit.show(resultUnit, resultRange[0],
                            ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
                    var max = Unit.show(resultUnit, resultRange[1],
                            ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
                    // The formatted strings are compared rather than the numbers, so values that
                    // round to the same text show as one value.
                    if (min == max)
                    {
                        text.Paragraph[0] = min + " " + Unit.showUnit(
								resultUnit);
					}
					else
					{
						string all = min + " -> " + max + " " + Unit.showUnit(
							resultUnit);
						// If the single-line label is wider than 90% of the member length, it is
						// split into two lines.
						if(IXRARIX.UI.Graphics.BaseGraphics.GraphicsViewport.MeasureGraphicText(all).Width > mMember.Length * 0.9)
						{
							text.Paragraph = new string[2];// max min
							text.Paragraph[0] = min + " -> ";
							text.Paragraph[1] = max + " " + Unit.showUnit(resultUnit);
						}
						else
						{
							text.Paragraph[0] = all;
						}
						
					}
					gText.Add(text);
				}

				return gText;
			}
		}

		/// <summary>
		/// Returns {min, max} for a result type together with the unit to display it in. Fn
		/// combines the maximum of Fcmax with the minimum of Fcmin. Any type not listed, None
		/// included, throws, so callers must leave None out.
		/// </summary>
		private double[] GetResultRange(VAResultFilter.MemberResultType rt, out ETUnit unit)
		{
			unit = ETUnit.UNITLESS_UNIT;
            ResultRange range;
			switch (rt)
			{
				case VAResultFilter.MemberResultType.Dx:
					range = mResult.GetRange(Core.Engineering.Results.MemberDisplacement.Dx);
                    unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				case VAResultFilter.MemberResultType.Dy:
					range = mResult.GetRange(Core.Engineering.Results.MemberDisplacement.Dy);
                    unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				case VAResultFilter.MemberResultType.Dz:
					range = mResult.GetRange(Core.Engineering.Results.MemberDisplacement.Dz);
                    unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				case VAResultFilter.MemberResultType.fa:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fa);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fbymz:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fbmz);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fbypz:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fbpz);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fbzmy:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fbmy);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fbzpy:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fbpy);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fcmax:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fcmax);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fcmin:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fcmin);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fcmymz:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fcmzmy);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fcmypz:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fcpzmy);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fcpymz:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fcmzpy);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.fcpypz:
					range = mResult.GetRange(Core.Engineering.Results.MemberStress.Fcpzpy);
                    unit = ETUnit.STRESS_UNIT;
					break;
				case VAResultFilter.MemberResultType.Fx:
					range = mResult.GetRange(Core.Engineering.Results.MemberForce.Fx);
					unit = ETUnit.FORCE_UNIT;
					break;
				case VAResultFilter.MemberResultType.Mx:
					range = mResult.GetRange(Core.Engineering.Results.MemberForce.Mx);
					unit = ETUnit.MOMENT_UNIT;
					break;
				case VAResultFilter.MemberResultType.My:
					range = mResult.GetRange(Core.Engineering.Results.MemberForce.My);
					unit = ETUnit.MOMENT_UNIT;
					break;
				case VAResultFilter.MemberResultType.Mz:
					range = mResult.GetRange(Core.Engineering.Results.MemberForce.Mz);
					unit = ETUnit.MOMENT_UNIT;
					break;
				case VAResultFilter.MemberResultType.Vy:
					range = mResult.GetRange(Core.Engineering.Results.MemberForce.Vy);
					unit = ETUnit.FORCE_UNIT;
					break;
				case VAResultFilter.MemberResultType.Vz:
					range = mResult.GetRange(Core.Engineering.Results.MemberForce.Vz);
					unit = ETUnit.FORCE_UNIT;
					break;
				case VAResultFilter.MemberResultType.fn:
                    var rangeMax = mResult.GetRange(Core.Engineering.Results.MemberStress.Fcmax);
                    var rangeMin = mResult.GetRange(Core.Engineering.Results.MemberStress.Fcmin);
                    range = new ResultRange(rangeMax.Max, rangeMin.Min, ETUnit.STRESS_UNIT, "extreme");
                    unit = ETUnit.STRESS_UNIT;
                    break;
				case VAResultFilter.MemberResultType.DX:
					range = mResult.GetRange(Core.Engineering.Results.MemberDisplacement.GlobalDX);
                    unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				case VAResultFilter.MemberResultType.DY:
					range = mResult.GetRange(Core.Engineering.Results.MemberDisplacement.GlobalDY);
                    unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				case VAResultFilter.MemberResultType.DZ:
					range = mResult.GetRange(Core.Engineering.Results.MemberDisplacement.GlobalDZ);
                    unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
				default: throw new IXRARIXException("Add new VAResultFilter.MemberResultType?");
			}

			return new double[]
			{
				range.Min,
				range.Max
			};
		}
		/// <summary>
		/// Only line view keeps per-segment transforms whose selection state has to follow the data
		/// object; materials are refreshed in every mode.
		/// </summary>
		public override void UpdateSelection()
		{
			if (DrawingQuality == DrawingQualityType.LINE_VIEW_QUALITY)
            {
				foreach (VisualTransform line in lineTransforms)
				{
					line.UpdateSelection(dataObject.IsSelected);
				}
			}

			SetMaterial(false);
		}

		/// <summary>
		/// In diagram display mode, the shared diagram fill is reapplied to the face models after
		/// the base update. The stripe material goes on the models inside each line group, which
		/// are assumed to be GeometryModel3D.
		/// </summary>
		public override void SetMaterial(bool highlight = false)
		{
			if(VAResultFilter.Filter.MemberResultDisplay == VAResultFilter.MemberResultDisplayType.Diagram)
			{
				base.SetMaterial(highlight);
				foreach (Model3D model in this.mDiagram.Children)
				{
					if (model is GeometryModel3D)
					{
						((GeometryModel3D)model).Material = mDiagramFill;
						((GeometryModel3D)model).BackMaterial = mDiagramFill;
					}
					else if (model is Model3DGroup)
					{
						foreach (var item in ((Model3DGroup)model).Children)
						{
							((GeometryModel3D)item).Material = mDiagramLineMaterial;
						}
					}
				}
			}
			else
			{
				base.SetMaterial(highlight);
			}


		}

		/// <summary>
		/// Builds the hover text: the member name, then result ranges. For mode shapes only the
		/// name is shown. With no active result, every non-stress range is listed; otherwise only
		/// the active type is listed. None and fn are always skipped.
		/// </summary>
		public override string FlyOverText
		{
			get
			{
				string m = "Member: " + mResult.MemberName;
				if (VAResultFilter.Filter.VisibleResultCase.ResultCaseType == FEA.ResultCaseType.ModeShape)
                {
                    return m;
                }
                foreach (VAResultFilter.MemberResultType t in Enum.GetValues(typeof(VAResultFilter.MemberResultType)))
				{
					if (t == VAResultFilter.MemberResultType.None
                        || t == VAResultFilter.MemberResultType.fn)
						continue;
					
					string tString = VAFilterUtility.DisplayName(t); 
					var range = GetResultRange(t, out var unit);

                    bool showRange = false;
                    if (VAResultFilter.Filter.MemberResult == VAResultFilter.MemberResultType.None)
                    {
                        if (unit != ETUnit.STRESS_UNIT)
                        {
                            showRange = true;
                        }
                    }
                    else if(VAResultFilter.Filter.MemberResult == t)
                    {
                        showRange = true;
                    }

                    if (showRange)
					{
						// Ranges whose ends are both zero are left out. Equal ends show a single
						// value, and unequal ends show min --> max.
						if (!DoubleUtility.IsZero(range[0]) || !DoubleUtility.IsZero(range[1]))
						{
                            if (DoubleUtility.Equals(range[0], range[1]))
                            {
                                m = m + "\n " + tString + ": " + Unit.show(unit, range[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

                            }
                            else
                            {
                                m = m + "\n " + tString + ": " + Unit.show(unit, range[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)
                                      + " --> " + Unit.show(unit, range[1], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

                            }
						}
					}
				}
				return m;
			}
		}
        /// <summary>
        /// Makes the next SetupGeometry resample the section points, as long as the amplification
        /// factor is not itself -1.
        /// </summary>
        public void Reset()
        {
            this.mLastDisplacementAmplification = -1;
        }
    }
}
