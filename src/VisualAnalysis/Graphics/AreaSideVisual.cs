using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace IXRARIX.VisualAnalysis.Graphics {

    /// <summary>
    /// This is the 3D object that represents an area side in the gui: a line along the side
    /// and an arrow that shows its direction
    /// </summary>
    public class AreaSideVisual : VABaseVisual3D {
		/// <summary>
		/// Static fields are shared by every area side and are filled from user preferences by
		/// UpdateStaticObjects, so one preference change restyles all sides at once.
		/// </summary>
		static int sideSize;
		static int axisSize;
		static Color sideColor;
		static Color axisColor;

		readonly AreaSide mSide;
		static PreferenceData sidePreferences;
		static PreferenceData localAxisPreferences;
		public static Color hazyColor;
		static Vector3D zAxis;

		protected static MeshGeometry3D UnitSideArrow;
		protected static ScaleTransform3D SizeScaleTransform;
		GeometryModel3D mArrow;
		readonly BaseLineVisual3D mLineVisual;

		// PreferencesChangedEvent
		static void OnPreferencesChange(object sender, EventArgs args) { UpdateStaticObjects(); }

		/// <summary>
		/// Constructor for the class
		/// </summary>
		static AreaSideVisual() {
			// The static constructor runs before UpdateStaticObjects, so sideSize, axisSize and
			// the colours still hold their default values (zero and transparent black) here; the
			// real values arrive later from InitializeClass or the Preferences getter.
			sidePreferences = new BaseVisual3D.PreferenceData(sideSize,
			new SolidColorBrush(sideColor), new SolidColorBrush(sideColor), 0.9d);

			localAxisPreferences = new BaseVisual3D.PreferenceData(axisSize,
			new SolidColorBrush(axisColor), new SolidColorBrush(axisColor));

			zAxis = new Vector3D(0, 0, 1);

			// A null UnitSideArrow marks that the preferences have not been read yet;
			// InitializeClass and the Preferences getter test for it.
			UnitSideArrow = null;
			SizeScaleTransform = null;

			BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
		}

		/// <summary>
		/// This sets static colors and other static variables
		/// </summary>
		public static void UpdateStaticObjects() {
			sideSize = VAGraphicSizes.AreaSideThickness;
			axisSize = VAGraphicSizes.AreaSideAxisThickness;
			sideColor = VAColors.AreaSideColorPreference.ColorValue.ToMediaColor();
			axisColor = VAColors.AreaSideAxisColorPreference.ColorValue.ToMediaColor();
			// The hazy colour keeps the side's RGB but sets alpha to 75 of 255 (about 29% opaque),
			// so unselected sides fade in highlight view mode.
			hazyColor = Color.FromArgb(75, sideColor.R, sideColor.G, sideColor.B);

			sidePreferences = new BaseVisual3D.PreferenceData(sideSize,
			new SolidColorBrush(sideColor), new SolidColorBrush(sideColor), 0.9d);

			localAxisPreferences = new BaseVisual3D.PreferenceData(axisSize,
			new SolidColorBrush(axisColor), new SolidColorBrush(axisColor));

			// UnitSideArrow is built last, so a non-null value also means that the sizes and
			// colours above were already set.
			UnitSideArrow = Arrow(new Vector3D(1, 0, 0), 1, localAxisPreferences.PixelSize,
				false, 3);
			// The arrow is frozen because it is shared by all instances and must not change.
			UnitSideArrow.Freeze();
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="s"></param>
		public AreaSideVisual(AreaSide s, GraphicObjectLayer myLayer) :
			base(s, VisualObjectType.MODEL_OBJECT, myLayer) {
			mSide = s;

			// This does not change with view file
			lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM);
			// The picture view shares the line view's transform, so both views always draw the
			// side the same way.
			pictureViewTransform = lineViewTransform;

			mLineVisual = new BaseLineVisual3D(this);
			mLineVisual.LineThickness = sideSize;
			mLineVisual.LineColor = sideColor;
		}

		/// <summary>
		/// Initializes static variables
		/// </summary>
		protected override void InitializeClass() {
			// Static variaables and geometry
			if (UnitSideArrow == null) {
				UpdateStaticObjects();
			}
		}

		/// <summary>
		/// This is the static property to get and set the class properties
		/// </summary>
		protected override PreferenceData Preferences {
			get {
				// Base code may read Preferences before InitializeClass has run; this check makes
				// sure the sizes are loaded before they are used.
				if (null == UnitSideArrow) {
					UpdateStaticObjects();
				}
				return sidePreferences;
			}
		}

		/// <summary>
		/// This positions the side line and creates the direction arrow,
		/// offset slightly toward the inside of the side
		/// </summary>
		private void CreateGeometry() {
			// Create 3D line visuals and convert to meshes
			if (lineViewVisuals.Children.Count < 1) {
				double size;
				double arrowLength;
				IEnumerable<IPolygon3D> embeds;

				size = BaseGraphics.PixelSize * sidePreferences.PixelSize * 2;
				arrowLength = localAxisPreferences.PixelSize * 10;

				IReadOnlyList<AreaEmbed> e = mSide.Embeds;
				// Holes are taken as embeds, and the outer boundary of an area is used only if the
				// area is not the parent of one of those embeds. The first of these polygons
				// decides which way is inward.
				embeds = (from b in mSide.Areas.Except(from f in e select f.Parent)
						 select b.OutsideBoundary).Concat(e);

				// With no areas or embeds, no arrow is made and the line keeps its old end points.
				if (0 < embeds.Count()) {
					IVector3D inwardNormal = embeds.ElementAt(0).SideInwardNormalDirection(mSide);
					double dx = size * inwardNormal.X;
					double dy = size * inwardNormal.Y;
					double dz = size * inwardNormal.Z;
					// The null-forgiving operators assume a side with embeds always has both end
					// points.
					double startX = mSide.StartPoint!.X;
					double startY = mSide.StartPoint.Y;
					double startZ = mSide.StartPoint.Z;
					double endX = mSide.EndPoint!.X;
					double endY = mSide.EndPoint.Y;
					double endZ = mSide.EndPoint.Z;
					Point3D start = new(startX, startY, startZ);
					Point3D end = new(endX, endY, endZ);

					mLineVisual.StartPosition = start;
					mLineVisual.EndPosition = end;

					// Half of the offset moves the arrow inside the area. For example, with a
					// 1-unit base PixelSize and a 2-pixel side, the total offset is 4 units and
					// the arrow shifts by 2.
					startX += dx / 2;
					startY += dy / 2;
					startZ += dz / 2;
					endX += dx / 2;
					endY += dy / 2;
					endZ += dz / 2;
					IXRARIX.Core.Geometry.Point3D mid = new Line3D(new IXRARIX.Core.Geometry.Point3D(startX, startY, startZ), new IXRARIX.Core.Geometry.Point3D(endX, endY, endZ)).PointAtRatio(0.5d);
					Vector3D a = new(endX - startX, endY - startY, endZ - startZ);
					a.Normalize();
					this.mArrow = new GeometryModel3D();
					double dist = arrowLength * BaseGraphics.PixelSize;
					// The start is moved back by half the arrow's length, so the arrow is centred
					// on the midpoint of the side.
					mid.X -= (a.X * dist) / 2;
					mid.Y -= (a.Y * dist) / 2;
					mid.Z -= (a.Z * dist) / 2;
					// The arrow is built along Z and then turned onto the side's direction by
					// CreateUnitArrowTransform.
					this.mArrow.Geometry = (MeshGeometry3D)BaseVisual3D.Arrow(zAxis, arrowLength, localAxisPreferences.PixelSize, false, 3);
					this.mArrow.Material = new DiffuseMaterial(localAxisPreferences.NormalBrush);
					CreateUnitArrowTransform(this.mArrow,
						new Point3D(mid.X, mid.Y, mid.Z), a, false, 1d);
				}
			}
			// The picture view uses the same collection, so the arrow and the line show in both
			// views.
			pictureViewVisuals = lineViewVisuals;
		}

		/// <summary>
		/// Shows or hides the direction arrow according to the filter and refreshes the line
		/// </summary>
		protected override void RefreshGeometry() {

			if (null != this.mArrow) {
				// The arrow is shown only when both sides and their direction are visible; it is
				// never added twice.
				if (VAModelFilter.Filter.ShowAreaSides && VAModelFilter.Filter.ShowAreaSideDirection) {
					if (false == lineViewVisuals.Children.Contains(this.mArrow)) {
						lineViewVisuals.Children.Add(this.mArrow);
					}
				}
				else if (VAModelFilter.Filter.ShowAreaSides == false ||
					VAModelFilter.Filter.ShowAreaSideDirection == false) {
					if (true == lineViewVisuals.Children.Contains(this.mArrow)) {
						lineViewVisuals.Children.Remove(this.mArrow);
					}
				}
			}

			if (Children.Contains(mLineVisual) == false) {
				Children.Add(mLineVisual);
			}

			// The line stays visible even when the arrow is hidden; only the direction depends on
			// the filter.
			mLineVisual.IsVisible = true;
			base.RefreshGeometry();
			UpdateSnapPoints();
		}

		/// <summary>
		/// This updates the visual represetnation for the area side
		/// </summary>
		public override void Update() {
			// Clearing the children lets CreateGeometry rebuild with the current preferences and
			// geometry.
			lineViewVisuals.Children.Clear();
			CreateGeometry();
			base.Update();
		}


		/// <summary>
		/// This property returns the midpoint of the area side
		/// </summary>
		public override IPoint3D GraphicCenter { get { return mSide.MidPoint(); } }


		/// <summary>
		/// This function updates the transformation and rebuilds the geometry
		/// when the position or shape changed
		/// </summary>
		/// <param name="type"></param>
		protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything) {
			Transform.Freeze();

			base.SetTransformation(type);
			// Other change types leave the geometry as it is.
			switch (type) {
				case ETGraphicChangeType.Position:
				case ETGraphicChangeType.Shape:
				case ETGraphicChangeType.Everything:
					CreateGeometry();
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// This functions sets the material for the ModelVisual3D and all of its children
		/// </summary>
		/// <param name="highlight"></param>
		public override void SetMaterial(bool highlight = false) {
			if (FilterVisible == false) {
				MakeInvisible();
				return;
			}
			// Any transform is reset, because the line is positioned in absolute coordinates.
			if (this.Transform != Transform3D.Identity) {
				this.Transform = Transform3D.Identity;
			}
			// Highlight view mode takes priority over hover highlight and selection colours.
			if (this.mSide.IsSelected == false && Filter.HighLightViewMode) {
				mLineVisual.LineColor = hazyColor;
			}
			else if (Filter.HighLightViewMode) {
				mLineVisual.LineColor = sideColor;
			}
			else if (highlight == true) {
				mLineVisual.LineColor = highlightedColor;
			}
			else if (this.mSide.IsSelected == true) {
				mLineVisual.LineColor = selectedMaterialColor;
			}
			else {
				mLineVisual.LineColor = sideColor;
			}
		}

		public override void UpdateSelection() {
			if (this.mSide.IsSelected == false && Filter.HighLightViewMode) {
				mLineVisual.LineColor = hazyColor;
			}
			else if (Filter.HighLightViewMode) {
				mLineVisual.LineColor = sideColor;
			}

			base.UpdateSelection();
		}

		/// <summary>
		/// This property gets the name and coordinates for the visual to be displayed as a flyover
		/// in the graphics screen
		/// </summary>
		public override string FlyOverText {
			get {
				string s = "Area Side: " + this.mSide.Name + "\n Length: " +
					IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT, this.mSide.Length,
					IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.SHOW_UNIT);
				s += "\n Support: " + this.mSide.Support.ConciseSupportText;
				return s;
			}
		}
	}
}
