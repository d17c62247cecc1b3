using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Vector3D = IXRARIX.Core.Geometry.Vector3D;

namespace IXRARIX.VisualAnalysis.Graphics {

    /// <summary>
    /// This is the 3D object that represents a foundation in the gui: its outline
    /// extruded by the foundation thickness
    /// </summary>
    public class FoundationVisual : VABaseVisual3D {
		Foundation mFoundation;
        /// <summary>
        /// A foundationSize of zero means the preferences have not been read yet; InitializeClass
        /// tests for this.
        /// </summary>
        static int foundationSize = 0;
		static Color foundationColor;
		static PreferenceData foundationPreferences;

		// PreferencesChangedEvent
		static void OnPreferencesChange(object sender, EventArgs args) { UpdateStaticObjects(); }

		/// <summary>
		/// Constructor for the class
		/// </summary>
		static FoundationVisual() {
			// This runs before UpdateStaticObjects, so size and colour are still zero and
			// transparent here.
			foundationPreferences = new PreferenceData(foundationSize,
				new SolidColorBrush(foundationColor), new SolidColorBrush(foundationColor));

			BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
		}

		/// <summary>
		/// This sets static colors and other static variables
		/// </summary>
		public static void UpdateStaticObjects() {
			foundationSize = VAGraphicSizes.FoundationThickness;
			foundationColor = VAColors.FoundationColorPreference.ColorValue.ToMediaColor();

			foundationPreferences = new PreferenceData(foundationSize,
				new SolidColorBrush(foundationColor), new SolidColorBrush(foundationColor));
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="f"></param>
		public FoundationVisual(Foundation f, VisualObjectType type, GraphicObjectLayer myLayer) :
			base(f, type, myLayer) {

			mFoundation = f;

			// These are static, thus defined here
			pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM |
				VisualTransform.ETTransformType.SMALL_SELECTION_XY_EXPANDER | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
			lineViewTransform = pictureViewTransform;
			// The mesh must exist before RefreshGeometry and SetMaterial use it.
			SetupCrossSection();
			RefreshGeometry();

			SetMaterial(false);
		}

		/// <summary>
		/// This function sets the static class variables
		/// </summary>
		protected override void InitializeClass() {
			// Static variaables and geometry
			if (foundationSize == 0) {
				UpdateStaticObjects();
			}
		}

		/// <summary>
		/// This builds the extruded mesh of the foundation outline
		/// </summary>
		private void SetupCrossSection() {
			if (null == pictureViewObject) {
				pictureViewObject = new GeometryModel3D();
			}
			var points = new List<List<Point>>();
			// Foundations have no holes, so the embed list stays empty.
			var embeds = new List<List<Point>>();

			mFoundation.GetOutlinePoints(out points);
			// The extrusion uses the foundation thickness as its depth; placing it is left to the
			// Position transform.
			this.pictureViewObject.Geometry = BaseVisual3D.CreateExtrudedMeshGeometry(points, embeds, 
				true, this.mFoundation.Thickness, false, 0d);
			this.pictureViewObject.Material = Material;
			this.pictureViewObject.Transform = pictureViewTransform.Transform;
			pictureViewVisuals.Children.Clear();
			pictureViewVisuals.Children.Add(pictureViewObject);

			// The line view points to the same collection, so changes to the picture view show in
			// both.
			this.lineViewVisuals = pictureViewVisuals;
			ClearPixelTransformations();
		}

		protected override PreferenceData Preferences { get { return foundationPreferences; } }

		/// <summary>
		/// This creates the foundation mesh if it does not exist yet
		/// </summary>
		private void CreateGeometry() {
			// Create 3D line visuals and convert to meshes
			if (pictureViewVisuals.Children.Count < 1) {
				SetupCrossSection();
			}
		}

		/// <summary>
		/// Update the foundation shape
		/// </summary>
		protected override void RefreshGeometry() {
			CreateGeometry();
			base.RefreshGeometry();
		}


		/// <summary>
		/// This updates the visual represetnation for the foundation
		/// </summary>
		public override void Update() {
			CreateGeometry();
			base.Update();
		}


		/// <summary>
		/// This function updates the position and/or shape of the foundation
		/// </summary>
		/// <param name="type"></param>
		protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything) {
			Transform.Freeze();

			base.SetTransformation(type);
			// Shape has to run before Position, because SetupCrossSection re-applies the transform
			// that Position then updates.
			if (type == ETGraphicChangeType.Everything) {
				SetTransformation(ETGraphicChangeType.Shape);
				SetTransformation(ETGraphicChangeType.Position);
				return;
			}
			switch (type) {
				case ETGraphicChangeType.Position:
					IVector3D xAxis;
					IVector3D yAxis;
					IVector3D zAxis;
					mFoundation.GetLocalAxes(out xAxis, out yAxis, out zAxis);
					Point3D start = new Point3D(this.mFoundation.Centroid.X, this.mFoundation.Centroid.Y,
						this.mFoundation.Centroid.Z);
					IVector3D us = Vector3D.GlobalVector(VA.Controller.Project.Criteria.VerticalDirection);
					// The end point lies one thickness below the centroid, opposite the project's
					// vertical direction, so the slab extends downward from its centroid.
					Point3D end = new Point3D(start.X - us.X * this.mFoundation.Thickness,
						start.Y - us.Y * this.mFoundation.Thickness, start.Z - us.Z * this.mFoundation.Thickness);
					pictureViewTransform.UpdateLineLocation(end, start, yAxis, false, false, 1.0);
					return;
				case ETGraphicChangeType.Shape:
					SetupCrossSection();
					return;
			}
		}

		/// <summary>
		/// This property returns the label text displayed at the foundation centroid
		/// </summary>
		public override List<GraphicText> Text {
			get {
				var tl = new List<GraphicText>();
				GetAreaPropertyBuffers(out string buf1, out string buf2);
				// A label is made only when there is at least one line of text; otherwise the list
				// is empty.
				if (buf1.Length > 0 || buf2.Length > 0) {
					GraphicText gt = new GraphicText();
					Point3D p = new Point3D(mFoundation.Centroid.X, mFoundation.Centroid.Y,
							mFoundation.Centroid.Z);
					gt.LineSpacing = 0;
					gt.Location3D = p;
					if (buf1.Length > 0 && buf2.Length > 0) {
						gt.Paragraph = new string[2];
						gt.Paragraph[0] = buf1;
						gt.Paragraph[1] = buf2;
						tl.Add(gt);
					}
					else if (buf1.Length > 0) {
						gt.Paragraph = new string[1];
						gt.Paragraph[0] = buf1;
						tl.Add(gt);
					}
					else if (buf2.Length > 0) {
						gt.Paragraph = new string[1];
						gt.Paragraph[0] = buf2;
						tl.Add(gt);
					}
				}
				return tl;
			}
		}

		/// <summary>
		/// This function gets the label text for the foundation
		/// </summary>
		private void GetAreaPropertyBuffers(out string buf1, out string buf2) {
			buf1 = "";
			buf2 = "";
			// resDigit and the 256 limit are passed on to addToBuffers, which decides how the
			// parts are split across the two lines.
			int resDigit = 1;
			var temp = VAModelFilter.Filter;
			var tempRes = VAResultFilter.Filter;
			ETShowUnit showUnit = ETShowUnit.SHOW_UNIT;

			if (temp.ShowFoundationName == true) {
				string name = this.mFoundation.Name;
				addToBuffers(ref buf1, ref buf2, 256,
					ref resDigit, name);
			}

			if (temp.ShowFoundationArea == true) {
				string area = "A(gross)=" + Unit.show(ETUnit.AREA_LARGE_UNIT,
					mFoundation.GrossArea, ETUnitFormat.NICE_UNIT, -1, showUnit);
				addToBuffers(ref buf1, ref buf2, 256,
						ref resDigit, area);
			}

			if (temp.ShowFoundationThickness == true) {
				string distance = "T=" + Unit.show(ETUnit.LENGTH_SMALL_UNIT,
					mFoundation.Thickness, ETUnitFormat.NICE_UNIT, -1, showUnit);

				addToBuffers(ref buf1, ref buf2, 256,
						ref resDigit, distance);
			}
		}
		/// <summary>
		/// This property gets the name and coordinates for the visual to be displayed as a flyover
		/// in the graphics screen
		/// </summary>
		public override string FlyOverText {
			get {
				string s = "Foundation: " + dataObject.Name + "\n Area: " +
					Unit.show(ETUnit.AREA_LARGE_UNIT, this.mFoundation.GrossArea,
					ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) +
				  "\n Thickness: " +
				  Unit.show(ETUnit.LENGTH_SMALL_UNIT, this.mFoundation.Thickness,
					ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				return s;
			}
		}
	}
}
