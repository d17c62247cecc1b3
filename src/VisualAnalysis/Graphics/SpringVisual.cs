/*
 * Draws a spring support as a pixel-sized mesh that all springs share, moved to the spring's node
 * and turned toward its direction, and builds its label and hover text. UpdateStaticObjects builds
 * the static sizes, color, preferences and both meshes. It runs on every preference change, from
 * the first InitializeClass, or from Preferences while the translational mesh is still null.
 * RefreshGeometry picks the mesh by spring type and puts it in lineViewVisuals, which also serves
 * as the picture view. SetTransformation then places and rotates it. Text and FlyOverText format
 * name, type, stiffness and direction using the VAModelFilter settings and unit formatting.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;

#endregion

namespace IXRARIX.VisualAnalysis.Graphics
{
	/// <summary>
	/// SpringVisual class represents spring graphic object.
	/// </summary>
	public class SpringVisual : VABaseVisual3D
	{
		#region Static Variables
		
		public static int		springPixelLength;
		public static int		springPixelLineThickness;
		public static Color	springColor;

		protected IXRARIX.VisualAnalysis.Data.Structure.Spring mSpring;

		/// <summary>
		/// This first value is replaced each time UpdateStaticObjects runs, with the preference
		/// color read there.
		/// </summary>
		protected static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData springPreferences	= new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, new SolidColorBrush(springColor), new SolidColorBrush(springColor));
		
		/// <summary>
		/// Both meshes are shared by every SpringVisual and differ only in material. A null
		/// translational mesh is the sign that UpdateStaticObjects has not run yet.
		/// </summary>
		protected static MeshGeometry3D mTranslationalSpring							= null;
		protected static MeshGeometry3D mRotationalSpring								= null;

		/// <summary>
		/// These are the axes the unrotated meshes are taken to point along, X for translation and
		/// Y for rotation. SetTransformation rotates them onto mSpring.Direction.
		/// </summary>
		protected static IXRARIX.Core.Geometry.Vector3D mUnrotatedSpringDirection			= new IXRARIX.Core.Geometry.Vector3D(1, 0, 0);
		protected static IXRARIX.Core.Geometry.Vector3D mUnrotatedRotationalSpringDirection	= new IXRARIX.Core.Geometry.Vector3D(0, 1, 0);
		
		#endregion

		static SpringVisual()
		{
			// Subscribing once for the whole class keeps the shared meshes and colors matched to
			// the current preferences.
			BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
		}

		#region Event Handlers

		private static void OnPreferencesChange(object sender, EventArgs args)
		{
			UpdateStaticObjects();
		}

		#endregion
		#region Static Methods
        public static void UpdateStaticObjects()
        {
			// lengths keep in pixel sizes
            springPixelLength    = VAGraphicSizes.SpringLength;
            springPixelLineThickness = VAGraphicSizes.SpringThickness;

			springColor	= VAColors.SpringColorPreference.ColorValue.ToMediaColor();

			springPreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(2, new SolidColorBrush(springColor), new SolidColorBrush(springColor));

			// Thickness is halved with integer division, so a thickness of 5 gives 2.
			mTranslationalSpring = BaseVisual3D.TranslationalSpring(springPixelLength, springPixelLineThickness / 2, 1.0, null);
			mRotationalSpring = BaseVisual3D.RotationalSpring(springPixelLength, springPixelLineThickness / 2);
		}
            
		#endregion

		/// <summary>
		/// This constructor initializes the spring visual for the given spring.
		/// </summary>
		public SpringVisual(Spring spring, BaseVisual3D.VisualObjectType type, GraphicObjectLayer myLayer)
			: base(spring, type, myLayer)
		{
			mSpring = spring;

			lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM |
				                            VisualTransform.ETTransformType.LINE_TRANSFORM  |
				                            VisualTransform.ETTransformType.SELECTION_ALL_EXPANDER | 
				                            VisualTransform.ETTransformType.OFFSET_TRANSFORM);

			pictureViewTransform = lineViewTransform;

			lineViewVisuals.Transform = (Transform3D)lineViewTransform.Transform;
		}

		/// <summary>
		/// Initializes static data first time building the first SpringVisual.
		/// </summary>
		protected override void InitializeClass()
		{
			// The meshes are built only once here; later rebuilds come from preference changes.
			if(mTranslationalSpring == null)
			{
				UpdateStaticObjects();
			}
		}

		public bool IsVisible
		{
			// Visibility depends only on the global filter, so it is the same for every spring.
			get { return VAModelFilter.Filter.ShowSpringSupports; }
		}
		
		protected override BaseVisual3D.PreferenceData Preferences
		{
			get
			{
				// Preferences may be read before InitializeClass has built the static data, so the
				// same null check is repeated here.
				if (mTranslationalSpring == null)
				{
					UpdateStaticObjects();
				}

				return springPreferences;
			}
		}
			

		/// <summary>
		/// This function Creates model3D object of the spring
		/// </summary>
		protected override void RefreshGeometry()
		{
			// Instances that are SpringResultVisual skip building the support mesh and go straight
			// to the base refresh.
			if(this is SpringResultVisual)
			{
				base.RefreshGeometry();
				return;
			}

			var spring = new GeometryModel3D();

			// Only the material is per instance; the geometry object is the shared static mesh for
			// that type.
			if(mSpring.SpringType == IXRARIX.Core.Engineering.DOFType.Translation)
			{
				spring.Geometry = mTranslationalSpring;

				spring.Material = Material;
			}
			else if(mSpring.SpringType == IXRARIX.Core.Engineering.DOFType.Rotation)
			{
				spring.Geometry = mRotationalSpring;
				spring.Material = Material;
			}

			// Freezing the shared mesh is possible because it is never edited afterwards.
			// UpdateStaticObjects builds new meshes instead.
			spring.Geometry.Freeze();

			// Clearing first keeps exactly one spring model in the group across repeated
			// refreshes.
			lineViewVisuals.Children.Clear();
			lineViewLines = spring;
			lineViewVisuals.Children.Add(lineViewLines);
			// The picture view reuses the same group, so both drawing qualities show this mesh.
			pictureViewVisuals = lineViewVisuals;

			base.RefreshGeometry();
		}

		/// <summary>
		/// This function apply transformation according to the changeType
		/// </summary>
		/// <param name="type">Graphic change type</param>
		protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
		{
			// The base settings are applied first. Position and rotation are then overwritten only
			// for Position or Everything changes.
			base.SetTransformation(type);
            

			if (type == BaseVisual3D.ETGraphicChangeType.Position ||
				type == BaseVisual3D.ETGraphicChangeType.Everything)
			{
				// The transform origin goes to the support node, so the mesh is drawn from there.
				CurrentTransform.UpdatePosition(mSpring.Node.X, mSpring.Node.Y, mSpring.Node.Z);
                

				if (mSpring.SpringType == IXRARIX.Core.Engineering.DOFType.Translation)
				{
					CurrentTransform.UpdateRotation(mUnrotatedSpringDirection, mSpring.Direction);
				}
				else
				{
					CurrentTransform.UpdateRotation(mUnrotatedRotationalSpringDirection, mSpring.Direction);
				}
			}
		}

		public override List<IXRARIX.UI.Graphics.GraphicText> Text
		{
			get
			{
				var graphicTexts = new List<IXRARIX.UI.Graphics.GraphicText>();

				string buf1;
				string buf2;

				GetSpringPropertyBuffers(out buf1, out buf2);

				// No text entry is produced when both buffers are empty. Otherwise one entry at
				// the node carries one or two paragraph lines, skipping any empty buffer.
				if(buf1.Length > 0 || buf2.Length > 0)
				{
					var graphText = new IXRARIX.UI.Graphics.GraphicText();
					graphText.Vector = mSpring.Direction;
					graphText.Location3D = new Point3D(mSpring.Node.X, mSpring.Node.Y, mSpring.Node.Z);

					if(buf1.Length > 0 && buf2.Length > 0)
					{
						graphText.Paragraph = new string[2];
						graphText.Paragraph[0] = buf1;
						graphText.Paragraph[1] = buf2;
						graphicTexts.Add(graphText);
					}
					else if(buf1.Length > 0)
					{
						graphText.Paragraph = new string[1];
						graphText.Paragraph[0] = buf1;
						graphicTexts.Add(graphText);
					}
					else if(buf2.Length > 0)
					{
						graphText.Paragraph = new string[1];
						graphText.Paragraph[0] = buf2;
						graphicTexts.Add(graphText);
					}
				}

				return graphicTexts;
			}
		}

		/// <summary>
		/// Each enabled piece, the name and then the stiffness, is passed to addToBuffers with both
		/// buffers, a limit of 256 and a shared line counter starting at 1. Both buffers stay empty
		/// when the filter shows neither.
		/// </summary>
		private void GetSpringPropertyBuffers(out string buf1, out string buf2)
		{
				buf1 = "";
				buf2 = "";

				var linesPerBuffer = 1;

				var modelLayerSettings = VAModelFilter.Filter;
				var showUnit = IXRARIX.Core.Units.ETShowUnit.SHOW_UNIT;
				var unitDigits = -1;

				if (modelLayerSettings.ShowSpringName)
				{
					var textInfo = mSpring.Name;
					addToBuffers(ref buf1, ref buf2, 256, ref linesPerBuffer, textInfo);
				}

				if (modelLayerSettings.ShowSpringStiffness)
				{
					var textInfo = " K = ";

					// Translation uses the linear force unit, and any other type uses rotational
					// stiffness, matching the flyover.
					if (mSpring.SpringType == IXRARIX.Core.Engineering.DOFType.Translation)
					{
						textInfo += IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT, mSpring.Stiffness, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, unitDigits, showUnit);
					}
					else
					{
						textInfo += IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.ROTATIONAL_STIFFNESS_UNIT, mSpring.Stiffness, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, unitDigits, showUnit);
					}

					addToBuffers(ref buf1, ref buf2, 256, ref linesPerBuffer, textInfo);
				}
		}

		#region Flyover Text

		public override string FlyOverText
		{
			get
			{
				var label = "Spring Support: ";

				label += dataObject.Name;

				label += "\n Type: ";
				if (mSpring.SpringType == IXRARIX.Core.Engineering.DOFType.Translation)
				{
					label += "Translation";
				}
				else
				{
					label += "Rotation";
				}

				label += "\n Stiffness: ";
				// Infinite stiffness is checked first, so the numeric Stiffness is not shown for
				// such springs.
				if (mSpring.InfinitelyStiff)
				{
					label += "Infinite";
				}
				else if (mSpring.SpringType == IXRARIX.Core.Engineering.DOFType.Translation)
				{
					label += IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.LINEAR_FORCE_UNIT, mSpring.Stiffness, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.SHOW_UNIT);
				}
				else
				{
					label += IXRARIX.Core.Units.Unit.show(IXRARIX.Core.Units.ETUnit.ROTATIONAL_STIFFNESS_UNIT, mSpring.Stiffness, IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT, -1, IXRARIX.Core.Units.ETShowUnit.SHOW_UNIT);
				}

				label += "\n Direction: " + mSpring.SpringDirection.PrintDirection();

				// Only skewed directions append the actual vector. For the others the direction
				// name alone is printed.
				if (mSpring.SpringDirection == VectorDirection.Skewed)
				{
					label += " " + mSpring.Direction.PrintVector(-1);
				}

				return label;
			}
		}

		#endregion
	}
}
