/*
 * Draws one design plate, triangular or four-cornered, in the 3D view and colours it by its
 * design-check result. Shared static templates hold triangle indices and texture coordinates.
 * SetupVisuals clones a template and fills in positions from the plate corners: a flat two-sided
 * plane outside picture-view quality, or a slab extruded by the plate thickness in picture view.
 * RefreshGeometry calls SetupVisuals when the visual for the current drawing quality is missing.
 * SetTransformation clears both groups on plane, quality or type changes, so the next refresh
 * rebuilds them. Colour, labels and fly-over text all read the plate's check and the design mesh
 * that the project returns for the plate.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Common.Cameras;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Results;
using IXRARIX.Design.Plates.Results;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Meshing;
using IXRARIX.VisualAnalysis.Management;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = IXRARIX.Core.Geometry.Vector3D;


namespace IXRARIX.VisualAnalysis.Graphics
{
	public class PlateDesignVisual : VABaseVisual3D
	{
		/// <summary>
		/// Plate size and colour taken from the preferences; UpdateStaticObjects rewrites both,
		/// together with the shared materials.
		/// </summary>
		public static int plateSize;
		public static System.Windows.Media.Color plateColor;

		/// <summary>
		/// Built from plateSize and plateColor, with the same colour for both brushes and the value
		/// 0.8; the Preferences property returns it to the base class.
		/// </summary>
		protected static BaseVisual3D.PreferenceData platePreferences;
		protected static DiffuseMaterial lineMaterial = null;
		protected static DiffuseMaterial hazyLineMaterial = null;
		private static List<SolidColorBrush> plateMaterials = new List<SolidColorBrush>();

		private static MeshGeometry3D triangleMesh = null;
		private static MeshGeometry3D quadrilateralMesh = null;
		private static MeshGeometry3D trianglePlaneMesh = null;
		private static MeshGeometry3D quadrilateralPlaneMesh = null;
		private static MeshGeometry3D boxLineMesh = null;

		/// <summary>
		/// Axis glyph drawn at the centroid when mesh local axes are shown; its Content is added to
		/// both the line-view and picture-view groups.
		/// </summary>
		protected CoordinateAxisSystem mLocalAxis = null;

		protected DesignPlate mDesignPlate = null;
		protected double mThickness;
		private GraphicObjectLayer mLayer = null;
		/// <summary>
		/// Set while SetTransformation runs, so a nested call made during that time returns at
		/// once.
		/// </summary>
		private bool transforming = false;

		/// <summary>
		/// Static handler, so one preferences change rebuilds the shared objects once for every
		/// plate.
		/// </summary>
		private static void OnPreferencesChange(object sender, EventArgs args)
		{
			UpdateStaticObjects();
		}

		/// <summary>
		/// The type initializer runs once per AppDomain, so the handler is subscribed once and
		/// never per instance.
		/// </summary>
		static PlateDesignVisual()
		{
			BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
		}

		/// <summary>
		/// Rebuilds the shared preference data and materials from the current preferences. The
		/// materials are frozen so every plate visual can share one unmodifiable instance.
		/// </summary>
		public static void UpdateStaticObjects()
		{
			plateSize = VAGraphicSizes.PlateThickness;
			plateColor = VAColors.PlateColorPreference.ColorValue.ToMediaColor();
			platePreferences = new BaseVisual3D.PreferenceData(plateSize, new SolidColorBrush(plateColor),
				 new SolidColorBrush(plateColor), 0.8);

			lineMaterial = new DiffuseMaterial(Brushes.Black);
			lineMaterial.Freeze();

			hazyLineMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Black) { Opacity = 0.25 });
			hazyLineMaterial.Freeze();
			UpdateStaticBrushes();
		}

		public bool IsMeshed => mDesignPlate.Plate is MeshedPlate;

		/// <summary>
		/// The line-view and picture-view transforms are one shared object, so a change made
		/// through either name affects both views. The thickness is read once here and later used
		/// to extrude the picture-view slab.
		/// </summary>
		public PlateDesignVisual(DesignPlate p, BaseVisual3D.VisualObjectType type, GraphicObjectLayer myLayer)
			 : base(p, type, myLayer)
		{
			mDesignPlate = p;
			mLayer = myLayer;

			lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.OFFSET_TRANSFORM
				 | VisualTransform.ETTransformType.SELECTION_SHRINK_TRANSFORM);
			pictureViewTransform = lineViewTransform;
			lineViewVisuals = new Model3DGroup();
			pictureViewVisuals = new Model3DGroup();

			mThickness = mDesignPlate.Plate.Thickness;
		}

		/// <summary>
		/// Builds the static templates only when they are still null, so the first instance does
		/// the work and later instances reuse it. The templates carry indices and texture
		/// coordinates but no positions; SetupVisuals supplies positions on a clone.
		/// </summary>
		protected override void InitializeClass()
		{
			if (lineMaterial == null)
				UpdateStaticObjects();

			if (triangleMesh == null)
			{
				// Indices point into the 18 positions that SetupVisuals lists as six groups of
				// a,b,c. Side faces join an edge of one copy to the same edge of the other copy.
				// For example, 7,6,9,9,10,7 uses b1 and a1 (indices 6 and 7) with a and b (indices
				// 9 and 10), which closes the a-b edge across the thickness.
				triangleMesh = new MeshGeometry3D();

				// ABCD -- A B C
				triangleMesh.TriangleIndices = new Int32Collection(new int[] {
					0, 1, 2,       // front
								  7, 6, 9, 9, 10, 7,  // top
								  14, 13, 16, 16, 17, 14, // left
								  12, 8, 11, 11, 15, 12,   // right
								  3, 5, 4        // Back
				});

				triangleMesh.TriangleIndices.Freeze();

				triangleMesh.TextureCoordinates = new PointCollection()
				{
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 1), new System.Windows.Point(1, 1),   // front
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 1), new System.Windows.Point(1, 1),   // top
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0),   // left
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0),   // right
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0),   // back
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0),
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0),
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0)
				};

				triangleMesh.TextureCoordinates.Freeze();
			}

			if (quadrilateralMesh == null)
			{
				quadrilateralMesh = new MeshGeometry3D();

				// ABCD -- A B C  C D A
				quadrilateralMesh.TriangleIndices = new Int32Collection(new int[] {
					   0, 1, 3, 1, 2, 3,    // front
										 9, 8, 12, 12, 13, 9,   // top
										 18, 17, 21, 21, 22, 18,  // left
										 11, 10, 14, 14, 15, 11,  // right
										 16, 19, 23, 23, 20, 16,  // bottom
										 5, 4, 7, 6, 5, 7     // back
												 });
				// Freezing the template keeps it unchanged; Clone on a frozen Freezable returns a
				// modifiable copy, which SetupVisuals then gives positions.
				quadrilateralMesh.TriangleIndices.Freeze();

				quadrilateralMesh.TextureCoordinates = new PointCollection()
				{
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 1), new System.Windows.Point(1, 1), new System.Windows.Point(1, 0),   // front
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 1), new System.Windows.Point(1, 1), new System.Windows.Point(1, 0),   // top
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0),   // left
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0),   // right
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0),   // bottom
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0), new System.Windows.Point(0, 0)    // back
				};

				quadrilateralMesh.TextureCoordinates.Freeze();
			}

			if (trianglePlaneMesh == null)
			{
				trianglePlaneMesh = new MeshGeometry3D();
				// SetupVisuals supplies positions a,b,c,a,b,c. The first triangle winds 0,1,2 and
				// the second winds 3,5,4, which is the reverse order over the second copy, so the
				// flat plate shows a face from either side.
				trianglePlaneMesh.TriangleIndices = new Int32Collection(new int[] { 0, 1, 2, 3, 5, 4 });
				trianglePlaneMesh.TriangleIndices.Freeze();

				trianglePlaneMesh.TextureCoordinates = new PointCollection()
				{
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 1), new System.Windows.Point(1, 1),
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 1), new System.Windows.Point(1, 1)
				};
				trianglePlaneMesh.TextureCoordinates.Freeze();
			}

			if (quadrilateralPlaneMesh == null)
			{
				quadrilateralPlaneMesh = new MeshGeometry3D();
				// With positions a,b,c,d twice, 0,1,3 and 1,2,3 split ABCD into ABD and BCD; 5,4,7
				// and 6,5,7 cover the second copy in reverse winding for the back face.
				quadrilateralPlaneMesh.TriangleIndices = new Int32Collection(new int[] { 0, 1, 3, 1, 2, 3, 5, 4, 7, 6, 5, 7 });
				quadrilateralPlaneMesh.TriangleIndices.Freeze();

				quadrilateralPlaneMesh.TextureCoordinates = new PointCollection()
				{
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 1), new System.Windows.Point(1, 1), new System.Windows.Point(1, 0),
					new System.Windows.Point(0, 0), new System.Windows.Point(0, 1), new System.Windows.Point(1, 1), new System.Windows.Point(1, 0)
				};
				quadrilateralPlaneMesh.TextureCoordinates.Freeze();
			}

			if (boxLineMesh == null)
			{
				boxLineMesh = new MeshGeometry3D();

				// ABCD -- A B C  C D A
				boxLineMesh.TriangleIndices = new Int32Collection(new int[] { 1,0,5,0,4,5,    // front
											10,9,14,9,13,14,   // right
											3,2,7,2,6,7,    //back
											8,11,12,11,15,12
											});
				boxLineMesh.TriangleIndices.Freeze();
			}
		}

		protected override BaseVisual3D.PreferenceData Preferences => platePreferences;

		protected void SetupVisuals()
		{
			ReplaceNormalBrush(PlateTextureBrush());

			// CornerPoints is expected to hold three or four points; a fourth is used only when
			// Count is exactly 4.
			IReadOnlyList<IPoint3D> cornerPoints = mDesignPlate.Plate.CornerPoints;
			IPoint3D p0 = cornerPoints[0];
			IPoint3D p1 = cornerPoints[1];
			IPoint3D p2 = cornerPoints[2];
			IPoint3D p3 = cornerPoints.Count == 4 ? cornerPoints[3] : null;

			// Moves each corner 20% of the way toward the centroid. For example, a corner at x =
			// 10 with the centroid at x = 0 becomes 10*0.8 + 0*0.2 = 8.
			if (VADesignFilter.Filter.ShrinkPlates)
			{
				IPoint3D c = mDesignPlate.Plate.Centroid;
				p0 = new IXRARIX.Core.Geometry.Point3D(p0.X * 0.8 + c.X * 0.2, p0.Y * 0.8 + c.Y * 0.2, p0.Z * 0.8 + c.Z * 0.2);
				p1 = new IXRARIX.Core.Geometry.Point3D(p1.X * 0.8 + c.X * 0.2, p1.Y * 0.8 + c.Y * 0.2, p1.Z * 0.8 + c.Z * 0.2);
				p2 = new IXRARIX.Core.Geometry.Point3D(p2.X * 0.8 + c.X * 0.2, p2.Y * 0.8 + c.Y * 0.2, p2.Z * 0.8 + c.Z * 0.2);
				if (cornerPoints.Count == 4)
				{
					p3 = new IXRARIX.Core.Geometry.Point3D(p3.X * 0.8 + c.X * 0.2, p3.Y * 0.8 + c.Y * 0.2, p3.Z * 0.8 + c.Z * 0.2);
				}
			}

			// True when there is no fourth corner, or when p3 and p0 refer to the same point
			// object.
			bool isTriangle = p3 == null || p3 == p0;

			// The plane is built only when it is missing from the line-view group, so repeated
			// refreshes keep the existing geometry until SetTransformation clears the group.
			if (lineViewPlane == null || !lineViewVisuals.Children.Contains(lineViewPlane))
			{
				if (DrawingQuality != GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
				{
					Point3D a = new Point3D(p0.X, p0.Y, p0.Z);
					Point3D b = new Point3D(p1.X, p1.Y, p1.Z);
					Point3D c = new Point3D(p2.X, p2.Y, p2.Z);
					// For triangles d stays at the default origin and is never placed in a
					// position list.
					Point3D d = new Point3D();
					if (!isTriangle)
					{
						d = new Point3D(p3.X, p3.Y, p3.Z);
					}

					MeshGeometry3D geom = new MeshGeometry3D();

					if (!isTriangle)
					{
						// Each of the four corners is listed twice so that the template's front
						// and reversed back triangles have their own vertices.
						geom = quadrilateralPlaneMesh.Clone();
						geom.Positions = new Point3DCollection()
							  {
									a,b,c,d,a,b,c,d
								};
						geom.Positions.Freeze();
					}
					else
					{
						geom = trianglePlaneMesh.Clone();
						geom.Positions = new Point3DCollection()
							  {
									a,b,c,a,b,c
							  };
						geom.Positions.Freeze();
					}

					lineViewPlane = new GeometryModel3D();
					lineViewPlane.Geometry = geom;
					// Clearing also drops the local-axis content; the RemoveLocalAxes and
					// UpdateLocalAxes calls at the end of this method add it back.
					lineViewVisuals.Children.Clear();
					lineViewVisuals.Children.Add(lineViewPlane);
					lineViewVisuals.Transform = lineViewTransform.Transform;
					// RefreshGeometry sets the transformation before it calls here when none has
					// been set yet.
					Debugging.AssertCondition(CurrentTransform.HasBeenSet, "Bad Transform");
					ReplaceNormalBrush(PlateTextureBrush());

					AssignMaterials();
				}
			}

			if (pictureViewObject == null || !pictureViewVisuals.Children.Contains(pictureViewObject))
			{
				if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
				{
					// The cross product of the two edge vectors from p0 gives the plate normal. It
					// is normalized so that x, y and z are exactly half the thickness along that
					// normal. For example, a thickness of 0.2 with normal (0,0,1) puts the faces
					// 0.1 below and 0.1 above the plate.
					Vector3D xvec = new Vector3D(p1, p0, true);
					Vector3D yvec = new Vector3D(p2, p0, true);
					Vector3D localZ = xvec.Cross(yvec);

					localZ.Normalize();

					double x = mThickness / 2 * localZ.X, y = mThickness / 2 * localZ.Y, z = mThickness / 2 * localZ.Z;
					Point3D a = new Point3D(p0.X - x, p0.Y - y, p0.Z - z);
					Point3D b = new Point3D(p1.X - x, p1.Y - y, p1.Z - z);
					Point3D c = new Point3D(p2.X - x, p2.Y - y, p2.Z - z);
					Point3D d = new Point3D();

					if (!isTriangle)
					{
						d = new Point3D(p3.X - x, p3.Y - y, p3.Z - z);
					}

					Point3D a1 = new Point3D(p0.X + x, p0.Y + y, p0.Z + z);
					Point3D b1 = new Point3D(p1.X + x, p1.Y + y, p1.Z + z);
					Point3D c1 = new Point3D(p2.X + x, p2.Y + y, p2.Z + z);
					Point3D d1 = new Point3D();

					if (!isTriangle)
					{
						d1 = new Point3D(p3.X + x, p3.Y + y, p3.Z + z);
					}

					MeshGeometry3D geom;

					if (!isTriangle)
					{
						geom = quadrilateralMesh.Clone();
						// Six groups of four positions (front, back and four sides) give every
						// face its own vertices, matching the index ranges in the
						// quadrilateralMesh template.
						geom.Positions = new Point3DCollection()
							  {
										// front
										a1, b1, c1, d1,
										// back
										a, b, c, d,
										// top
										a1, b1, c1, d1,
										// left
										a, b, c, d,
										// right
										a1, b1, c1, d1,
										// bottom
										a, b, c, d
									};
						geom.Positions.Freeze();
					}
					else
					{
						geom = triangleMesh.Clone();
						// The order of the positions must match the index list in triangleMesh.
						geom.Positions = new Point3DCollection()
							  {
										// front
										a1, b1, c1,
										// back
										a, b, c,
										// top
										a1, b1, c1,
										// left
										a, b, c,
										// right
										a1, b1, c1,
										// bottom
										a, b, c
									};
						geom.Positions.Freeze();
					}

					pictureViewObject = new GeometryModel3D();
					pictureViewObject.Geometry = geom;
					pictureViewVisuals.Children.Clear();
					pictureViewVisuals.Children.Add(pictureViewObject);

					Debugging.AssertCondition(CurrentTransform.HasBeenSet, "Bad Transform");
					pictureViewVisuals.Transform = pictureViewTransform.Transform;
					ReplaceNormalBrush(PlateTextureBrush());

					AssignMaterials();
				}
			}

			// Removing and then re-adding rebuilds the axis glyph for the current geometry and
			// filter settings.
			RemoveLocalAxes();
			UpdateLocalAxes();
		}

		/// <summary>
		/// Detaches the axis content from both groups, deletes the glyph and clears the field, so
		/// UpdateLocalAxes will create a new one.
		/// </summary>
		private void RemoveLocalAxes()
		{
			// remove old local axes
			if (mLocalAxis != null)
			{
				if (lineViewVisuals.Children.Contains(mLocalAxis.Content))
					lineViewVisuals.Children.Remove(mLocalAxis.Content);
				if (pictureViewVisuals.Children.Contains(mLocalAxis.Content))
				{
					pictureViewVisuals.Children.Remove(mLocalAxis.Content);
				}

				mLocalAxis.Delete();
			}

			mLocalAxis = null;
		}

		/// <summary>
		/// Shows the glyph only while the filter asks for mesh local axes and the plate belongs to
		/// a mesh. When the filter is off, the content is detached but mLocalAxis is kept, so
		/// turning the filter on again re-adds the same object.
		/// </summary>
		public void UpdateLocalAxes()
		{
			if (VADesignFilter.Filter.ShowMeshLocalAxes)
			{
				DesignMesh mesh = FindGroup();
				if (mesh != null)
				{
					// The axis passed after the rebar X vector is the cross product of the plate
					// normal with that rebar vector.
					Vector3D xAxis = mDesignPlate.Plate.Normal.Cross(mesh.Parameters.RebarXVector);

					if (mLocalAxis == null)
						mLocalAxis = new CoordinateAxisSystem(this, mDesignPlate.Plate.Centroid,
							 mesh.Parameters.RebarXVector, xAxis, BaseGraphics.PixelSize);

					if (!lineViewVisuals.Children.Contains(mLocalAxis.Content))
						lineViewVisuals.Children.Add(mLocalAxis.Content);
					if (!pictureViewVisuals.Children.Contains(mLocalAxis.Content))
					{
						pictureViewVisuals.Children.Add(mLocalAxis.Content);
					}
				}
			}
			else
			{
				if (mLocalAxis != null)
				{
					if (lineViewVisuals.Children.Contains(mLocalAxis.Content))
						lineViewVisuals.Children.Remove(mLocalAxis.Content);
					if (pictureViewVisuals.Children.Contains(mLocalAxis.Content))
					{
						pictureViewVisuals.Children.Remove(mLocalAxis.Content);
					}
				}
			}
		}

		/// <summary>
		/// The local axes are cleared before the base class removes the visual.
		/// </summary>
		public override void RemoveVisual()
		{
			RemoveLocalAxes();
			base.RemoveVisual();
		}

		/// <summary>
		/// Picks the plate colour in order of precedence: an error gives the error brush, unity
		/// above the limit gives the failed brush, a warning gives the warning brush, and otherwise
		/// the colour is interpolated along the contour bar. Without a check, the colour depends
		/// only on whether the plate belongs to a mesh.
		/// </summary>
		public Brush PlateTextureBrush()
		{
			PlateCheck check = mDesignPlate.Check;
			if (check != null)
			{
				if (check.HasError())
				{
					return errorBrush;
				}

				double unity = check.WorstUnity;

				if (unity > UnityLimit())
				{
					return DesignContourBar.FailedBrush;
				}

				if (check.HasWarning())
				{
					return DesignContourBar.WarningBrush;
				}

				// Clamping keeps unity within 0 to 1 so that it falls between the contour stops'
				// offsets.
				if (unity < 0)
				{
					unity = 0;
				}
				else if (unity > 1)
				{
					unity = 1;
				}

				// These are the nearest stops at or below and at or above unity. With stops at 0.5
				// and 1.0 and a unity of 0.75, the fraction is (0.75-0.5)/(1.0-0.5) = 0.5.
				var stop1 = DesignContourBar.CurrentStops.Where(n => n.Offset <= unity).OrderBy(n => n.Offset).Last();
				var stop2 = DesignContourBar.CurrentStops.Where(n => n.Offset >= unity).OrderBy(n => n.Offset).First();
				float percentDistanceBetweenStops = 0;

				// When unity sits exactly on a stop, both stops share the same offset; the
				// fraction then stays 0 and the division by zero is avoided.
				if (stop1.Offset != stop2.Offset)
				{
					percentDistanceBetweenStops = (float)((unity - stop1.Offset) / (stop2.Offset - stop1.Offset));
				}

				// Channels are interpolated in scRGB, the linear colour space, so the blend runs
				// between the two stop colours.
				float a = (stop2.Color.ScA - stop1.Color.ScA) * percentDistanceBetweenStops + stop1.Color.ScA;
				float r = (stop2.Color.ScR - stop1.Color.ScR) * percentDistanceBetweenStops + stop1.Color.ScR;
				float g = (stop2.Color.ScG - stop1.Color.ScG) * percentDistanceBetweenStops + stop1.Color.ScG;
				float b = (stop2.Color.ScB - stop1.Color.ScB) * percentDistanceBetweenStops + stop1.Color.ScB;
				return new SolidColorBrush(System.Windows.Media.Color.FromScRgb(a, r, g, b));
			}
			else if (FindGroup() == null)
			{
				return ungroupedBrush;
			}
			else
			{
				return DesignContourBar.NoResultsBrush;
			}
		}

		public void SetTexture(Brush brush)
		{
			ReplaceNormalBrush(PlateTextureBrush());
		}

		/// <summary>
		/// Returns at most one label, anchored at the centroid along the plate's local X. It has
		/// one or two paragraph lines, depending on which buffers are non-empty, and the list is
		/// empty when both are empty.
		/// </summary>
		public override List<GraphicText> Text
		{
			get
			{
				List<GraphicText> gtList = new List<GraphicText>();
				GetPlatePropertyBuffers(out string buf1, out string buf2);

				if (buf1.Length > 0 || buf2.Length > 0)
				{
					GraphicText gt = new GraphicText();
					gt.Vector = this.mDesignPlate.Plate.LocalX;
					Point3D p3D = new Point3D(mDesignPlate.Plate.Centroid.X, mDesignPlate.Plate.Centroid.Y, mDesignPlate.Plate.Centroid.Z);

					gt.LineSpacing = 0;
					gt.Location3D = p3D;
					if (buf1.Length > 0 && buf2.Length > 0)
					{
						gt.Paragraph = new string[2];
						gt.Paragraph[0] = buf1;
						gt.Paragraph[1] = buf2;
						gtList.Add(gt);
					}
					else if (buf1.Length > 0)
					{
						gt.Paragraph = new string[1];
						gt.Paragraph[0] = buf1;
						gtList.Add(gt);
					}
					else if (buf2.Length > 0)
					{
						gt.Paragraph = new string[1];
						gt.Paragraph[0] = buf2;
						gtList.Add(gt);
					}
				}

				return gtList;
			}
		}

		/// <summary>
		/// Sets the transformation first because SetupVisuals asserts it has been set. Since
		/// &amp;&amp; binds tighter than ||, a rebuild happens only when the visual for the current
		/// drawing quality is missing.
		/// </summary>
		protected override void RefreshGeometry()
		{
			if (!CurrentTransform.HasBeenSet)
			{
				SetTransformation(BaseVisual3D.ETGraphicChangeType.Everything);
			}

			if ((lineViewPlane == null || !lineViewVisuals.Children.Contains(lineViewPlane))
				 && DrawingQuality != GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY
				 || (pictureViewObject == null || !pictureViewVisuals.Children.Contains(pictureViewObject))
				 && DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
			{
				SetupVisuals();
			}

			base.RefreshGeometry();
		}

		protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
		{
			if (transforming)
				return;
			// Freezing Transform makes it unmodifiable from here on.
			transforming = true;
			Transform.Freeze();

			if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY)
			{
				// Both names refer to one transform object from the constructor, so whichever
				// branch runs sets the centroid seen by both views.
				pictureViewTransform.Centroid = new System.Windows.Media.Media3D.Vector3D(mDesignPlate.Plate.Centroid.X, mDesignPlate.Plate.Centroid.Y, mDesignPlate.Plate.Centroid.Z);
			}
			else
			{
				lineViewTransform.Centroid = new System.Windows.Media.Media3D.Vector3D(mDesignPlate.Plate.Centroid.X, mDesignPlate.Plate.Centroid.Y, mDesignPlate.Plate.Centroid.Z);
			}

			base.SetTransformation(type);

			if (type == ETGraphicChangeType.UpdatePlane ||
				 type == ETGraphicChangeType.DrawingQualityChanged ||
				 type == ETGraphicChangeType.VisualObjectTypeChanged)
			{
				// Emptying the groups makes the Contains checks in RefreshGeometry fail, so the
				// next refresh rebuilds the geometry for the new plane, quality or type.
				lineViewVisuals.Children.Clear();
				pictureViewVisuals.Children.Clear();
			}
			transforming = false;
		}

		/// <summary>
		/// Collects label parts in a fixed order: plate name, mesh name, thickness, then unity and
		/// a warning note. Each part goes through addToBuffers with the same index counter,
		/// starting at 1, and the same 256.
		/// </summary>
		private void GetPlatePropertyBuffers(out string buf1, out string buf2)
		{
			buf1 = "";
			buf2 = "";
			int index = 1;
			VADesignFilter filter = VADesignFilter.Filter;
			ETShowUnit show = ETShowUnit.SHOW_UNIT;

			string prop;
			if (filter.ShowPlateName)
			{
				string name = mDesignPlate.Plate.Name;
				addToBuffers(ref buf1, ref buf2, 256, ref index, name);
			}

			if (filter.ShowDesignMeshNames)
			{
				DesignMesh mesh = FindGroup();
				if (mesh != null)
				{
					string name = mesh.Name;
					addToBuffers(ref buf1, ref buf2, 256, ref index, name);
				}
			}

			if (filter.ShowThickness)
			{
				prop = "T = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, mDesignPlate.Plate.Thickness,
					 ETUnitFormat.NICE_UNIT, -1, show);
				addToBuffers(ref buf1, ref buf2, 256, ref index, prop);
			}

			// ShowAll labels every checked plate with its worst unity.
			if (filter.UnityDisplayType == VADesignFilter.ETUnityDisplayType.ShowAll)
			{
				PlateCheck check = mDesignPlate.Check;
				if (check != null)
				{
					double unity = check.WorstUnity;
					prop = Unit.show(ETUnit.UNITLESS_UNIT, unity, ETUnitFormat.NICE_UNIT, -1, show);
					addToBuffers(ref buf1, ref buf2, 256, ref index, prop);

					if (check.HasWarning())
					{
						addToBuffers(ref buf1, ref buf2, 256, ref index, "(Warnings)");
					}
				}
			}
			else if (filter.UnityDisplayType == VADesignFilter.ETUnityDisplayType.MaxInGroup)
			{
				// MaxInGroup labels only plates whose unity no other plate in the mesh exceeds, so
				// ties all show. For example, with unities 0.6, 0.9 and 0.9, both 0.9 plates are
				// labelled. A plate whose Unity is null compares as not greater and never hides
				// another.
				DesignMesh mesh = FindGroup();
				if (mesh != null)
				{
					double? myUnity = mDesignPlate.Unity;
					if (myUnity.HasValue && !mesh.Any(dp => dp.Unity > myUnity))
					{
						prop = Unit.show(ETUnit.UNITLESS_UNIT, myUnity.Value, ETUnitFormat.NICE_UNIT, -1, show);
						addToBuffers(ref buf1, ref buf2, 256, ref index, prop);
						if (mDesignPlate.Check.HasWarning())
						{
							addToBuffers(ref buf1, ref buf2, 256, ref index, "(Warnings)");
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the hover text line by line: plate name, then mesh name, worst unity and limit
		/// state, the governing case and offset when the worst check has a point, and finally
		/// errors, or warnings when there are no errors.
		/// </summary>
		public override string FlyOverText
		{
			get
			{
				PlateCheck check = mDesignPlate.Check;
				string s = "Plate: " + dataObject.Name;
				DesignMesh mesh = FindGroup();

				if (mesh != null)
				{
					s += "\nMesh: " + mesh.Name;

					if (mDesignPlate.Check != null)
					{
						CheckResult worstOf = mDesignPlate.Check.WorstCheck();
						if (worstOf != null)
						{
							s += "\nUnity Value: ";
							s += string.Join("\n", new string[]{
							"Unity = " + mDesignPlate.Check.WorstUnity.ToString("F2"),
							"Limit State = " + worstOf.CheckTitle
						}.Enumerate());

							if (worstOf.Point != null)
							{
								s += "\n";
								s += string.Join("\n", new string[]{
								"Case = " + worstOf.Point.Result.Parent.Name,
								"Offset = " + worstOf.Point.Location.Print()
							}.Enumerate());
							}
						}

						if (mDesignPlate.Check.HasError())
						{
							s += "\nError(s): " + GetErrorOrWarning(mDesignPlate.Check.Errors);
						}
						else if (mDesignPlate.Check.HasWarning())
						{
							s += "\nWarning(s): " + GetErrorOrWarning(mDesignPlate.Check.Warnings);
						}
					}
					else
					{
						s += "Not yet calculated.";
					}
				}
				else
				{
					s += "\n Unmeshed";
				}

				return s;
			}
		}

		/// <summary>
		/// Passes the messages to WordWrap with a width of 75.
		/// </summary>
		private static string GetErrorOrWarning(IEnumerable<string> strings)
		{
			return strings.WordWrap(75);
		}

		/// <summary>
		/// True when the check has an error, a warning, or a worst unity above the mesh limit;
		/// false when the plate has no check.
		/// </summary>
		public bool HasFailedOrError
		{
			get
			{
				PlateCheck check = ((DesignPlate)DataObject).Check;
				if (check != null)
				{
					if (check.HasError())
						return true;

					if (check.HasWarning())
						return true;

					if (check.WorstUnity > UnityLimit())
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Looks the mesh up in the project each time it is called; the result is null when the
		/// plate belongs to no design mesh.
		/// </summary>
		private DesignMesh FindGroup()
		{
			return VA.Controller.Project.Design.FindMesh(mDesignPlate);
		}

		private double UnityLimit()
		{
			// Falls back to 1 when there is no mesh, the mesh has no parameters, or the limit is
			// null.
			return FindGroup()?.Parameters?.UnitySuccessLimit ?? 1;
		}
	}
}
