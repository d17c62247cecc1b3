#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;

#endregion

namespace IXRARIX.VisualAnalysis.Graphics
{
	/// <summary>
	/// AreaEmbedVisual class represents AreaEmbed graphic on model and result views
	/// </summary>
	public class AreaEmbedVisual : VABaseVisual3D
	{
		#region Private Member Data
			
		private AreaEmbed mEmbed;
		
		private static Color holeColor;
		private static Color corridorColor;
		private static Color combinedColor;
		private static Color meshColor;
		private static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData holePreferences;
		private static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData corridorPreferences;
		private static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData combinedPreferences;
		private static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData meshPreferences;
		/// <summary>
		/// Shared by all instances. The first InitializeClass builds the static preferences, and
		/// later calls skip the rebuild.
		/// </summary>
		private static bool firstTime = true;
		protected static ScaleTransform3D SizeScaleTransform = null;

		#endregion

		static AreaEmbedVisual()
		{
			BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
		}

		#region Event Handlers

		private static void OnPreferencesChange(object sender, EventArgs args)
		{
			UpdateStaticObjects();
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Refreshes the colors and preferences from the current settings.
		/// </summary>
		public static void UpdateStaticObjects()
		{
			holeColor = VAColors.AreaHoleColorPreference.ColorValue.ToMediaColor();
			corridorColor = VAColors.AreaCorridorColorPreference.ColorValue.ToMediaColor();
			combinedColor = VAColors.AreaCombinedColorPreference.ColorValue.ToMediaColor();
			meshColor = VAColors.AreaMeshColorPreference.ColorValue.ToMediaColor();
			// Holes use a different fourth argument (50/100) from the other three types (95/100),
			// and each type has its own second brush.
			holePreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, new SolidColorBrush(holeColor), new SolidColorBrush(holeColor), 50.0 / 100.0, Brushes.LightGray, 0.0);
			corridorPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, new SolidColorBrush(corridorColor), new SolidColorBrush(corridorColor), 95.0 / 100.0, Brushes.SaddleBrown, 0.0);
			combinedPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, new SolidColorBrush(combinedColor), new SolidColorBrush(combinedColor), 95.0 / 100.0, Brushes.Brown, 0.0);
			meshPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, new SolidColorBrush(meshColor), new SolidColorBrush(meshColor), 95.0 / 100.0, Brushes.Chocolate, 0.0);
		}

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// This function initializes data object and line object
		/// </summary>
		public AreaEmbedVisual(AreaEmbed e, GraphicObjectLayer myLayer)
			: base(e, BaseVisual3D.VisualObjectType.MODEL_OBJECT, myLayer)
		{
			mEmbed = e;

			lineViewTransform = new VisualTransform(
				VisualTransform.ETTransformType.OFFSET_TRANSFORM |
				VisualTransform.ETTransformType.SELECTION_SHRINK_TRANSFORM);

			pictureViewTransform = lineViewTransform;

			mAssignBackMaterial = true;
		}

		/// <summary>
		/// Initializes static data first time building the first AreaEmbedVisual.
		/// </summary>
		protected override void InitializeClass()
		{
			if (firstTime)
			{
				UpdateStaticObjects();
			}
			// This is cleared after the first call regardless. Later preference changes are
			// handled by OnPreferencesChange instead.
			firstTime = false;
		}

		/// <summary>
		/// Visual refresh data preferences.
		/// </summary>
		protected override BaseVisual3D.PreferenceData Preferences
		{
			get
			{
				// A missing embed falls back to the hole preferences, so this getter never returns
				// null because of mEmbed.
				if (mEmbed == null)
				{
					return holePreferences;
				}
				else if (mEmbed.Type == AreaEmbedType.Hole)
				{
					return holePreferences;
				}
				else if (mEmbed.Type == AreaEmbedType.Load)
				{
					return corridorPreferences;
				}
				else if (mEmbed.Type == AreaEmbedType.Mesh)
				{
					return meshPreferences;
				}

				// Any type other than Hole, Load or Mesh gets the combined preferences. The
				// fly-over text labels these "Mesh/Corridor".
				return combinedPreferences;
			}
		}


		private void CreateGeometry()
		{
			// Geometry is built only while the visual is empty. SetTransformation therefore
			// rebuilds nothing unless Update has cleared the children first.
			if (lineViewVisuals.Children.Count < 1) //Initialize only once after that we change it ony with updates.
			{
				var pointsIn2D = new List<Point>();

				foreach (IPoint3D point in mEmbed.CornerPoints)
				{
					var localPoint = mEmbed.Plane.GlobalToLocal(point);
					pointsIn2D.Add(new Point(localPoint.X, localPoint.Y));
				}

				//We get multi corners of the region and that's why there is overlapping sections. This routine delets the overlapping points.
				for (int i = (pointsIn2D.Count - 1); i > 0; i--) //Loops through the list from the bottom.
				{
					for (int k = i - 1; k >= 0; k--) //Check all above points with the current point
					{
						if ((pointsIn2D[i].X == pointsIn2D[k].X))   //Check X and Y positions.
						{
							if (pointsIn2D[i].Y == pointsIn2D[k].Y)
							{
								pointsIn2D.RemoveAt(i);        //If position is same as one above, then it is the same point and it should be removed.
								break; // exit the for k loop
							}
						}
					}
				}


				// The triangle indices refer to positions in pointsIn2D. modelPoints must
				// therefore be built from the same list in the same order.
				BaseVisual3D.CreateTriangulatedPolygon(pointsIn2D, out List<int> triangles);

				var modelPoints = new Point3DCollection();
				foreach (Point point in pointsIn2D)
				{
					// Local points lie in the embed plane at Z = 0, so mapping them back with
					// LocalToGlobal puts them on the plane.
					var model3DPoint = mEmbed.Plane.LocalToGlobal(new IXRARIX.Core.Geometry.Point3D(point.X, point.Y, 0));
					modelPoints.Add(new Point3D(model3DPoint.X, model3DPoint.Y, model3DPoint.Z));
				}

				var triangleMesh = new MeshGeometry3D();

				triangleMesh.Positions = modelPoints;
				triangleMesh.TriangleIndices = new Int32Collection(triangles);

				lineViewPlane = new GeometryModel3D();
				lineViewPlane.Geometry = triangleMesh;
				lineViewPlane.Material = Material;
				// The same material on both faces keeps the region visible from either side of the
				// plane.
				lineViewPlane.BackMaterial = Material;

				lineViewVisuals.Children.Add(lineViewPlane);

				lineViewVisuals.Transform = (Transform3D)lineViewTransform.Transform;
				pictureViewVisuals = lineViewVisuals;
			}
		}

		protected override void RefreshGeometry()
		{
			base.RefreshGeometry();

			// Snap points are updated after the base refresh so they follow the newly refreshed
			// geometry.
			UpdateSnapPoints();
		}

		public override void Update()
		{
			lineViewVisuals.Children.Clear(); //We need this to update the current graphic in the stage.

			CreateGeometry();
			base.Update();
		}


		protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
		{
			Transform.Freeze();  // Stop wpf from spending 50% of its time updating derived transformations
			// The centroid is set before base.SetTransformation so that the transform it builds
			// uses the current centroid. Only the transform for the active drawing quality is
			// updated.
			if ((DrawingQuality == GraphicObjectLayer.DrawingQualityType.PICTURE_VIEW_QUALITY))
			{
				pictureViewTransform.Centroid = new Vector3D(mEmbed.Centroid.X, mEmbed.Centroid.Y, mEmbed.Centroid.Z);
			}
			else
			{
				lineViewTransform.Centroid = new Vector3D(mEmbed.Centroid.X, mEmbed.Centroid.Y, mEmbed.Centroid.Z);
			}
			base.SetTransformation(type);

			// Position, scaling and full changes may need geometry. Other change types only touch
			// the transform.
			switch (type)
			{
				case BaseVisual3D.ETGraphicChangeType.Position:
				case BaseVisual3D.ETGraphicChangeType.Scaling:
				case BaseVisual3D.ETGraphicChangeType.Everything:
					CreateGeometry();
					break;
			}
		}

		public override string FlyOverText
		{
			get
			{
				string label;
				// Every type reports the same area value in large area units. Only the prefix text
				// differs.
				if (mEmbed.Type == AreaEmbedType.Hole)
				{
					label = "Hole Area: " + Unit.show(ETUnit.AREA_LARGE_UNIT, mEmbed.Area, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				}
				else if (mEmbed.Type == AreaEmbedType.Load)
				{
					label = "Corridor Area: " + Unit.show(ETUnit.AREA_LARGE_UNIT, mEmbed.Area, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				}
				else if (mEmbed.Type == AreaEmbedType.Mesh)
				{
					label = "Mesh Area: " + Unit.show(ETUnit.AREA_LARGE_UNIT, mEmbed.Area, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				}
				else
				{
					label = "Mesh/Corridor Area: " + Unit.show(ETUnit.AREA_LARGE_UNIT, mEmbed.Area, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				}

				return label;
			}
		}

		#endregion
	}
}
