/*
 * Draws the results along one side of an area as a chain of 3D line segments. There is one segment
 * between each pair of consecutive unit-result locations, and each end is moved by its
 * displacement times the amplification factor, then shifted slightly inward from the side.
 * Thickness, color and preference data live in static fields that load from the graphics
 * preferences on first use and reload whenever the preferences-changed event fires. CreateGeometry
 * rebuilds the segments only when none exist or the amplification has changed, and UpdateResult
 * clears them to force a rebuild. SetTexture colors the segments from a per-point array that
 * UpdateSelection reapplies after a selection highlight, and FlyOverText summarises averages and
 * resultants.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using System.Windows.Media;

using IXRARIX.UI.Graphics;
using IXRARIX.Core;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// This class describes a 3D object of displaying area side result lines
    /// </summary>
    public class AreaSideResultVisual : VABaseVisual3D
    {
        //attributes
        public static int sideSize;
        public static int lineSideCount;
        /// <summary>
        /// Shared by all instances; UpdateStaticObjects loads it from the side color preference,
        /// and it is the color segments fall back to when no valid color array is applied.
        /// </summary>
        public static System.Windows.Media.Color sideColor;

		/// <summary>
		/// The side result currently shown; UpdateResult replaces it, and geometry, coloring and
		/// hover text all read from it.
		/// </summary>
		AreaSideResult mResult;
		/// <summary>
		/// Rebuilt each time UpdateStaticObjects runs; CreateGeometry multiplies its PixelSize by
		/// the global pixel size to get the inward offset distance.
		/// </summary>
		public static IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData sidePreferences;

        List<Point3D> sectionOffsets = new List<Point3D>();
        /// <summary>
        /// Amplification factor of the last completed rebuild; CreateGeometry compares the current
        /// factor with it to decide whether to redraw, and UpdateResult resets it to zero.
        /// </summary>
        double mLastDisplacementAmplification;

        //Re-Initialize static variables with properties whihc can be changed in preferences
        static void OnPreferencesChange(object sender, EventArgs args)
        {
            // Subscribed in the static constructor, so a preference change reloads the shared
            // thickness, color and preference data for every instance at once.
            UpdateStaticObjects();
        }

        //Static constructor
        static AreaSideResultVisual()
        {
            // Set Class default values here

            sideSize = 0;
            lineSideCount = 8;

            // sideSize starts at zero, so InitializeClass and Preferences treat the statics as not
            // yet loaded and call UpdateStaticObjects on first use.
            sidePreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(sideSize, new System.Windows.Media.SolidColorBrush(sideColor), new System.Windows.Media.SolidColorBrush(sideColor), 0.9);

            // trigger use updated when BaseGraphics.Preferences are changed
            IXRARIX.UI.Graphics.BaseGraphics.PreferencesChangedEvent += OnPreferencesChange;

        }

        /// <summary>
		/// Updates values of static fields described in class attributes
		/// </summary>
        public static void UpdateStaticObjects()
        {
            // While the configured thickness is zero or less, the lazy-load checks in
            // InitializeClass and Preferences stay true and reload the preferences on every call.
            sideSize = Management.VAGraphicSizes.ResultAreaSideThickness;
            sideColor = UI.Utilities.ColorUtility.ToMediaColor(VAColors.ResultAreaSideColorPreference.ColorValue);
            sidePreferences = new IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData(sideSize, new System.Windows.Media.SolidColorBrush(sideColor), new System.Windows.Media.SolidColorBrush(sideColor), 0.9);
        }

        public AreaSideResultVisual(AreaSideResult s, UI.Graphics.GraphicObjectLayer layer)
            : base(s, UI.Graphics.BaseVisual3D.VisualObjectType.RESULT_OBJECT, layer)
        {
			mResult = s;
			// Filled only by CreateGeometry; SetTexture relies on this list holding exactly one
			// line per segment, in point order.
			mLineVisuals = new List<UI.Graphics.BaseLineVisual3D>();
		}

        protected override void InitializeClass()
        {
            if (sideSize <= 0)
                UpdateStaticObjects();
        }

        protected override IXRARIX.UI.Graphics.BaseVisual3D.PreferenceData Preferences
        {
            get
            {
                if (sideSize <= 0)
                    UpdateStaticObjects();

                return sidePreferences;
            }
        }

        public string AreaSideName
        {
            get { return mResult.SideName; }
        }

        public override void UpdateResult(Data.Results.Result r)
        {
            mResult = r as AreaSideResult;

            // Clearing the children forces CreateGeometry to rebuild on the next call, even when the
            // amplification factor has not changed.
            mLastDisplacementAmplification = 0;
            Children.Clear();
            lineViewVisuals.Children.Clear();
			dataObject = r;
        }

        void CreateGeometry()
        {
            // Rebuild only when there are no lines yet or the amplification factor has changed;
            // repeated calls with the same factor, for example from Update and RefreshGeometry,
            // reuse the existing lines.
            if (Children.Count < 1 || !DoubleUtility.Equals(DisplacementAmplificationFactor, mLastDisplacementAmplification))
            {
                Children.Clear();
                mLineVisuals.Clear();
                // World-space offset that corresponds to the preferred thickness in pixels; for
                // example, a pixel size of 0.01 and a preference size of 2 give s = 0.02.
                double s = IXRARIX.UI.Graphics.BaseGraphics.PixelSize * sidePreferences.PixelSize;
                IPolygon3D p = Polygon();
                // A null polygon (more than one embed) or a null normal stops the build, so the
                // side is drawn with no lines and the recorded factor stays unchanged.
                IVector3D inward = p?.SideInwardNormalDirection(mResult.ModelObject);
                if (inward == null)
                    return;
                // With s = 0.02 and an inward normal of (0, 1, 0), every endpoint moves 0.02 along
                // Y, which places the lines just inside the area edge.
                double deltaX = s * inward.X, deltaY = s * inward.Y, deltaZ = s * inward.Z; 
                // One segment per adjacent pair of points, so 5 unit results give 4 lines; fewer
                // than 2 results give none.
                for(int i = 0; i < mResult.UnitResults.Count-1; i++)
                {
                    ISideResultLocation r0 = mResult.UnitResults[i];
                    IPoint3D r1 = mResult.UnitResults[i+1];
                    IVector3D d0 = mResult.UnitResults[i  ].Displacement;
                    IVector3D d1 = mResult.UnitResults[i+1].Displacement;
                    // Deformed position = location + displacement × factor; for example, X = 3, dX
                    // = 0.001 and a factor of 100 give 3.1.
                    double x0 = r0.X + d0.X * DisplacementAmplificationFactor;
                    double y0 = r0.Y + d0.Y * DisplacementAmplificationFactor;
                    double z0 = r0.Z + d0.Z * DisplacementAmplificationFactor;
                    double x1 = r1.X + d1.X * DisplacementAmplificationFactor;
                    double y1 = r1.Y + d1.Y * DisplacementAmplificationFactor;
                    double z1 = r1.Z + d1.Z * DisplacementAmplificationFactor;
                    x0 += deltaX;
                    y0 += deltaY;
                    z0 += deltaZ;
                    x1 += deltaX;
                    y1 += deltaY;
                    z1 += deltaZ;
                    var p0 = new System.Windows.Media.Media3D.Point3D(x0, y0, z0);
                    var p1 = new System.Windows.Media.Media3D.Point3D(x1, y1, z1);
                    var lineVisual = new UI.Graphics.BaseLineVisual3D(this);
                    lineVisual.LineThickness = sideSize;
                    lineVisual.LineColor = sideColor;
                    lineVisual.StartPosition = p0;
                    lineVisual.EndPosition = p1;
                    lineVisual.IsVisible = true;
                    // Lines are added in point order, so index i in mLineVisuals is the segment
                    // from UnitResults[i] to UnitResults[i+1], which SetTexture depends on.
                    mLineVisuals.Add(lineVisual);
					Children.Add(lineVisual);
				}
                // Recorded only after a full build, so an early return above leaves the next call
                // free to retry.
                mLastDisplacementAmplification = DisplacementAmplificationFactor;
            }
        }

        IPolygon3D Polygon()
        {
            // No embeds uses the area's outer boundary, and exactly one embed uses that embed as
            // the side's polygon.
            var embeds = mResult.ModelObject.Embeds;
            if(embeds.Count == 0)
            {
                return mResult.Area.OutsideBoundary;
            }
            else if(embeds.Count == 1)
            {
                return embeds[0];
            }
            return null;
        }

		protected override void RefreshGeometry()
		{
			// Lines are rebuilt if needed before the base refresh, and snap points are updated
			// only after the geometry is current.
			CreateGeometry();

			base.RefreshGeometry();

            // Must Call This
            UpdateSnapPoints();
        }

        /// <summary>
        /// Updates values of properties and children
        /// </summary>
        public override void Update()
		{
			// The line-view children are emptied on every update, while the side lines themselves
			// are rebuilt only if CreateGeometry's condition holds.
			lineViewVisuals.Children.Clear();

			CreateGeometry();

			base.Update();
		}

        /// <summary>
        /// Setups color of object depends on its selection
        /// </summary>
        public override void UpdateSelection()
        {
            base.UpdateSelection();
            // While selected, every child line takes the selection color; the cast holds because
            // CreateGeometry adds only BaseLineVisual3D children.
            if (mResult.DataObject.IsSelected)
            {
                foreach (System.Windows.Media.Media3D.Visual3D child in Children)
                {
                    ((UI.Graphics.BaseLineVisual3D)child).LineColor = UI.Graphics.BaseVisual3D.selectedMaterialColor;
                }
            }
            else
            {
                // On deselection the colors are restored: with no side result type filtered, the
                // default side color is used; otherwise the stored color array is reapplied.
                if (VAResultFilter.Filter.SideResultType == VAResultFilter.AreaSideResultType.None)
                    SetTexture(null);
                else
                    SetTexture(mColorValues);
            }
        }

        /// <summary>
        /// Sets a transformation matrix of an object due to ET at UI module
        /// </summary>
		/// <param name="type">The type of change in the associated data object (position, orientation, geometry) 
		/// that requires the update of graphic. It can be one one or some of the parameters set by binary flags</param>
		protected override void SetTransformation(BaseVisual3D.ETGraphicChangeType type = BaseVisual3D.ETGraphicChangeType.Everything)
		{
			Transform.Freeze();

            base.SetTransformation(type);

			// Only a full update or a change of orientation, geometry or model shape needs new lines; other change
			// types keep the current ones.
			if (type == BaseVisual3D.ETGraphicChangeType.Everything ||
				 type == BaseVisual3D.ETGraphicChangeType.Orientation ||
				 type == BaseVisual3D.ETGraphicChangeType.Geometry ||
				 type == BaseVisual3D.ETGraphicChangeType.ModelShape)
				CreateGeometry();
		}

		List<UI.Graphics.BaseLineVisual3D> mLineVisuals;
		/// <summary>
		/// Last array passed to SetTexture, kept so UpdateSelection can restore per-segment colors
		/// after a highlight.
		/// </summary>
		Color[] mColorValues;
		public void SetTexture(Color[] values)
		{
			mColorValues = values;
            // values are commonly set to null to default to "sideColor"
            if (values == null || values.Length != mResult.UnitResults.Count)
            {
                // A null array, or one whose length differs from the number of points, resets
                // every line to the shared side color.
                foreach (var child in mLineVisuals)
                {
                    child.LineColor = sideColor;
                }
            }
            else
            {
                // ignore if our visuals are out of sync with data
                if (mLineVisuals == null || mLineVisuals.Count != mResult.UnitResults.Count - 1)
                    return;
                // The array holds one color per point, but each line takes only its start point's
                // color; with 5 points, colors 0–3 are used and color 4 is ignored.
                for (int i = 0; i < mResult.UnitResults.Count - 1; i++)
                {
                    Color c = values[i];
                    mLineVisuals[i].LineColor = c;
                }
            }
		}

		public override string FlyOverText
		{
			get
			{
				// For mode-shape cases the header with area and side names is the whole text.
				var text = "Area: " + mResult.Area.Name + ", Side: " + mResult.SideName;
				if (VAResultFilter.Filter.VisibleResultCase.ResultCaseType == IXRARIX.FEA.ResultCaseType.ModeShape)
					return text;
				// Each quantity is appended only when it is nonzero; averages are per unit length
				// (linear force or linear moment units), while resultants below use total force or
				// moment units.
				if (!mResult.Average(SideUnitResult.Axial).IsZero())
					text += "\n Average Unit Axial: " + Unit.show(ETUnit.LINEAR_FORCE_UNIT, mResult.Average(SideUnitResult.Axial), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				if (!mResult.Average(SideUnitResult.FlexuralMoment).IsZero())
					text += "\n Average Unit Flexural Moment: " + Unit.show(ETUnit.LINEAR_MOMENT_UNIT, mResult.Average(SideUnitResult.FlexuralMoment), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				if (!mResult.Average(SideUnitResult.FlexuralShear).IsZero())
					text += "\n Average Unit Flexural Shear: " + Unit.show(ETUnit.LINEAR_FORCE_UNIT, mResult.Average(SideUnitResult.FlexuralShear), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				if (!mResult.Average(SideUnitResult.InplaneShear).IsZero())
					text += "\n Average Unit In-Plane Shear: " + Unit.show(ETUnit.LINEAR_FORCE_UNIT, mResult.Average(SideUnitResult.InplaneShear), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				if (!mResult.Resultant(SideUnitResult.Axial).IsZero())
					text += "\n Resultant Axial Force: " + Unit.show(ETUnit.FORCE_UNIT, mResult.Resultant(SideUnitResult.Axial), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				if (!mResult.Resultant(SideUnitResult.FlexuralMoment).IsZero())
					text += "\n Resultant Flexural Moment: " + Unit.show(ETUnit.MOMENT_UNIT, mResult.Resultant(SideUnitResult.FlexuralMoment), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				if (!mResult.Resultant(SideUnitResult.FlexuralShear).IsZero())
					text += "\n Resultant Flexural Shear Force: " + Unit.show(ETUnit.FORCE_UNIT, mResult.Resultant(SideUnitResult.FlexuralShear), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				if (!mResult.Resultant(SideUnitResult.InplaneShear).IsZero())
					text += "\n Resultant In-Plane Shear Force: " + Unit.show(ETUnit.FORCE_UNIT, mResult.Resultant(SideUnitResult.InplaneShear), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				if (!mResult.OverturningMoment.IsZero())
					text += "\n Resultant Overturning Moment: " + Unit.show(ETUnit.MOMENT_UNIT, mResult.OverturningMoment, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				return text;
			}
		}
    }
}
