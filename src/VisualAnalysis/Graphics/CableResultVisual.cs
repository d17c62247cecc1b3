/*
 * Shows a cable's analysis results on its deformed catenary shape. SetupGeometry samples
 * nDivisions+1 points along a catenary between the two displaced end nodes and sets a five-corner
 * cross-section outline. That geometry is cached until the amplification factor changes or
 * UpdateResult clears the offsets. SetTexture maps per-point values onto the segment meshes as
 * texture coordinates for the gradient brush and keeps the values, so RefreshGeometry can reapply
 * them to rebuilt meshes. GetResultRange reduces a sampled result to its minimum and maximum,
 * which feed both the on-screen range label and the hover text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Linq;

using IXRARIX.UI.Graphics;

using IXRARIX.Core;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Interfaces;

using ETUnit = IXRARIX.Core.Units.ETUnit;

namespace IXRARIX.VisualAnalysis.Graphics
{
    /// <summary>
    /// This class describes a 3D object of displaying cable result visuals
    /// </summary>
    public partial class CableResultVisual : CableVisual
    {
		/// <summary>
		/// Null until UpdateResult receives a CableResult; SetupGeometry and FlyOverText check for
		/// that case.
		/// </summary>
		Data.Results.CableResult mResult;
        /// <summary>
        /// Factor used for the last built offsets; together with a non-empty sectionOffsets it lets
        /// SetupGeometry skip rebuilding.
        /// </summary>
        double mLastDisplacementAmplification;
        /// <summary>
        /// Copy of the last value array applied with a non-null brush, reused by RefreshGeometry
        /// after meshes are rebuilt.
        /// </summary>
        double[] mTextures;
        double mExtremeValue;
        ETUnit mExtremeUnit;

        //Re-Initialize static variables with properties whihc can be changed in preferences
        static void OnPreferencesChange(object sender, EventArgs args)
        {
            // Subscribed to preference changes; UpdateStaticObjects currently changes nothing for
            // this class.
            UpdateStaticObjects();
        }

        /// <summary>
		/// Updates values of static fields described in class attributes
		/// </summary>
        public static void UpdateStaticObjects()
        {
        }

        protected override void SetupGeometry() //This takes precedence over SetupVisual Geometry (we need it to run, hence post-procecss latticeviewVisuals)
		{
			// ASSUME: geometry.node1 and geometry.node2 are the source of our true reference

			if(DoubleUtility.Equals(DisplacementAmplificationFactor, mLastDisplacementAmplification) && sectionOffsets != null && sectionOffsets.Count > 0)
			{
				// UpdateResult empties sectionOffsets, so a new result always passes this check
				// even if the amplification factor is the same.
				return;
			}

            // ensure we have data
            if (mResult == null)
            {
                // this is ok because we should be updated later on (CableResult is set to a mismatching Result if nothing else fits)
                return;
            }

            // Each entry is an absolute position on the deformed cable, one per division point
            // from Node1 to Node2.
            sectionOffsets = new List<Vector3D>();

			// End displacements are scaled by the same amplification factor as the drawing; for
			// example, dX = 0.002 with a factor of 50 moves the Node1 end by 0.1.
			var dx0 = mResult.ValueAtRatio(Core.Engineering.Results.CableResults.GlobalDX, 0) * DisplacementAmplificationFactor;
			var dy0 = mResult.ValueAtRatio(Core.Engineering.Results.CableResults.GlobalDY, 0) * DisplacementAmplificationFactor;
			var dz0 = mResult.ValueAtRatio(Core.Engineering.Results.CableResults.GlobalDZ, 0) * DisplacementAmplificationFactor;
			var dx1 = mResult.ValueAtRatio(Core.Engineering.Results.CableResults.GlobalDX, 1) * DisplacementAmplificationFactor;
			var dy1 = mResult.ValueAtRatio(Core.Engineering.Results.CableResults.GlobalDY, 1) * DisplacementAmplificationFactor;
			var dz1 = mResult.ValueAtRatio(Core.Engineering.Results.CableResults.GlobalDZ, 1) * DisplacementAmplificationFactor;
			Core.Geometry.Point3D p0 = new Core.Geometry.Point3D(mCable.Node1.X + dx0, mCable.Node1.Y + dy0, mCable.Node1.Z + dz0);
			Core.Geometry.Point3D p1 = new Core.Geometry.Point3D(mCable.Node2.X + dx1, mCable.Node2.Y + dy1, mCable.Node2.Z + dz1);

			// The catenary is solved between the displaced ends, using the cable's catenary
			// length, material E and Gamma, and section area.
			var deformedCatenaryLengthInput = new FEA.Model.CatenaryLength.Input(p0, p1, mCable.CatenaryLength, mCable.Material.E, mCable.Material.Gamma, mCable.Area);
			// Passed by ref to every CatenaryLocation call, so whatever a call stores here carries
			// over to the next ratio.
			FEA.Model.CatenaryLength.Results deformedCatenaryDeformedResult = null;
			Core.Geometry.Line3D starting = new Core.Geometry.Line3D(p0, p1);
			// Inclusive bound gives nDivisions+1 points; for example, nDivisions = 10 samples
			// ratios 0, 0.1, …, 1.
			for (int i = 0; i <= nDivisions; i++)
			{
				double ratio = (double)i / (double)nDivisions;
				// The straight chord point is the fallback; if CatenaryLocation throws, this point
				// is kept for that ratio.
				var centerPosition = starting.PointAtRatio(ratio);

				try
				{
					double dummy1, dummy2;
					centerPosition = FEA.Model.CatenaryLength.CatenaryLocation(deformedCatenaryLengthInput, ratio, ref deformedCatenaryDeformedResult, out dummy1, out dummy2);
				}
				catch (Exception)
				{
					// sometimes this fails, but I can't quite figure out why
				}

				var v = new Vector3D(centerPosition.X, centerPosition.Y, centerPosition.Z);
				sectionOffsets.Add(v);
			}

			// The cross-section is one outline with no holes, built around the origin in the X/Y
			// plane.
			holes = new List<List<Point>>();
			positions = new List<List<Point>>();
			var center = Core.Geometry.Point3D.Origin;
			// A five-corner polygon with radius equal to half the section diameter stands in for
			// the circular cable section.
			var polygon = new Core.Geometry.Polygon3D(mCable.SectionDiameter / 2, /* "side count" = */5, center);
			var circlePoints = new List<Point>();
			foreach (var p in polygon.CornerPoints)
			{
				circlePoints.Add(new Point(p.X, p.Y));
			}
			positions.Add(circlePoints);

			mAxisRotationAngle = 0;

			// The factor is recorded only after a full build; an early return for a null result
			// leaves it unchanged.
			mLastDisplacementAmplification = DisplacementAmplificationFactor;
		}

        /// <summary>
		/// Gets a name of an associated data object
		/// </summary>
        public string CableName
        {
            get { return mCable.Name; }
        }

        /// <summary>
		/// Updates result with a given one
		/// </summary>
		/// <param name="r">A new design result</param>
        public override void UpdateResult(Data.Results.Result r)
        {
            // A result of another type leaves mResult null, and SetupGeometry then keeps its old
            // state until a matching result arrives.
            mResult = r as Data.Results.CableResult;

            mLastDisplacementAmplification = 0;
            // Emptying the offsets is what forces SetupGeometry to rebuild, since its cache check
            // needs a non-empty list.
            sectionOffsets.Clear();
			dataObject = r;
        }

		protected override void RefreshGeometry()
		{
			base.RefreshGeometry();

			// Rebuilt meshes lose their texture coordinates, so the stored values are reapplied
			// with a null brush, which keeps the current brush and the stored copy.
			if (mTextures != null && mGradientBrush != null)
			{
				SetTexture(mTextures, null);
			}
		}

        /// <summary>
        /// Sets a color map for an object due given values and brush
        /// </summary>
        /// <param name="values">Values for the color map</param>
        /// <param name="brush">The brush to paint</param>
        public void SetTexture(double[] values, System.Windows.Media.Brush brush = null)
        {
            // One value is needed per section point (nDivisions+1); any other length is ignored
            // without changes.
            if (values.Length != nDivisions + 1)
                return;
            if (brush != null)    // a situation such as rewiring selection will cause a null brush, so don't update our mGradientBrush again
            {
                // Only calls with a brush refresh the stored copy; calls with a null brush reuse
                // what is already stored.
                mTextures = new double[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    mTextures[i] = values[i];
                }
            }
            // High quality uses the solid meshes under the first picture-view child; any other
            // quality uses the line-view meshes.
            if (DrawingQuality == GraphicObjectLayer.DrawingQualityType.HIGH_QUALITY)
            {
                if (pictureViewVisuals.Children.Count < 1)
                    return;
                var model = (Model3DGroup)pictureViewVisuals.Children[0];
                if (model == null)
                    return;
                // The group must hold exactly one model per division; otherwise the meshes are out
                // of step with the values and nothing is changed.
                if (model.Children.Count != nDivisions)
                    return;
                for (int i = 0; i < nDivisions; i++)
                {
                    // Values are used directly as the horizontal texture coordinate at mid-height
                    // of the gradient brush; a segment i spanning values 0.3 to 0.7 blends the
                    // brush between those positions.
                    var p0 = new Point(values[i], 0.5);
                    var p1 = new Point(values[i + 1], 0.5);
                    var child = (GeometryModel3D)model.Children[i];
                    if (child != null)
                    {
                        var geometry = (MeshGeometry3D)child.Geometry;
                        if (geometry != null)
                        {
                            var texturePoints = new List<Point>();
                            foreach (var pos in geometry.Positions)
                            {
                                // Vertices at local Z zero are taken as the segment's start and
                                // get values[i]; all others get values[i+1].
                                if (pos.Z.IsZero())
                                    texturePoints.Add(p0);
                                else
                                    texturePoints.Add(p1);
                            }
                            geometry.TextureCoordinates = new PointCollection(texturePoints);
                        }
                    }
                }
            }
            else
            {
				// ignore if our visuals are out of sync with data
				if (lineViewVisuals != null && lineViewVisuals.Children != null && lineViewVisuals.Children.Count != nDivisions)
					return;
				// One line-view child per division is required; a different count returns without
				// changes.
				for (int i = 0; i < nDivisions; i++)
                {
                    var p0 = new Point(values[i], 0.5);
                    var p1 = new Point(values[i + 1], 0.5);
                    var child = (GeometryModel3D)lineViewVisuals.Children[i];
                    if (child != null)
                    {
                        var geometry = (MeshGeometry3D)child.Geometry;
                        if (geometry != null)
                        {
							int nP = geometry.Positions.Count;
							var texturePoints = new List<Point>();
							// The first half of the mesh positions take the start value and the
							// second half take the end value.
							texturePoints.AddRange(Enumerable.Repeat(p0, nP / 2));
							texturePoints.AddRange(Enumerable.Repeat(p1, nP / 2));
							geometry.TextureCoordinates = new PointCollection(texturePoints);
						}
                    }
                }
            }
            // The brush is replaced only when one is supplied, so refresh and selection calls keep
            // the existing gradient.
            if (brush != null)
                ReplaceNormalBrush(brush);
        }

        /// <summary>
        /// Sets a maximum value for a result with a given unit
        /// </summary>
        /// <param name="max">A value of the result extremal</param>
        /// <param name="unit">A unit of the value</param>
        public void SetExtreme(double max, ETUnit unit)
        {
            mExtremeUnit = unit;
            mExtremeValue = max;
        }

        /// <summary>
		/// Setups color of object depends on its selection
		/// </summary>
        public override void UpdateSelection()
        {
            base.UpdateSelection();
            SetMaterial(false);
        }

        /// <summary>
        /// Gets the result range labels of a 3D object
        /// </summary>
        public override List<GraphicText> Text
		{
			get
			{
                var text = new List<GraphicText>();
				// A label appears only when a cable result type is selected and extreme labels are
				// enabled; it reads sectionOffsets, so those offsets must already be built.
				if (VAResultFilter.Filter.CableResult != VAResultFilter.CableResultType.None && VAResultFilter.Filter.CableResultExtremeLabels)
				{
					var t = new GraphicText();
					// The label sits at the midpoint of the chord between the first and last
					// section points and follows its direction; for example, ends at (0,0,0) and
					// (10,0,2) give vector (10,0,2) and location (5,0,1).
					var v = new Core.Geometry.Vector3D(sectionOffsets[nDivisions].X - sectionOffsets[0].X, sectionOffsets[nDivisions].Y - sectionOffsets[0].Y, sectionOffsets[nDivisions].Z - sectionOffsets[0].Z);
					t.Vector = v;
					t.Location3D = new Point3D(sectionOffsets[0].X + v.X / 2, sectionOffsets[0].Y + v.Y / 2, sectionOffsets[0].Z + v.Z / 2);
					t.Paragraph = new string[1];
                    ETUnit unit;
                    var results = GetResultRange(VAResultFilter.Filter.CableResult, out unit);
					var v0 = Unit.show(unit, results[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
					var v1 = Unit.show(unit, results[1], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
					// Within a tolerance of 0.01, the minimum and maximum are shown as a single
					// value; otherwise they are shown as "min -> max".
					if (DoubleUtility.EqualsWithTolerance(results[0], results[1], 0.01))
						t.Paragraph[0] = v1 + " " + IXRARIX.Core.Units.Unit.showUnit(unit);
					else
						t.Paragraph[0] = v0 + " -> " + v1 + " " + IXRARIX.Core.Units.Unit.showUnit(unit);
					text.Add(t);
				}
				return text;
			}
		}

		public override string FlyOverText
		{
			get
			{
				// Without a result, only the cable's own name is available.
				if (mResult == null)
					return "Cable: " + CableName;
				var text = "Cable: " + mResult.Name;
				if (VAResultFilter.Filter.VisibleResultCase.ResultCaseType == IXRARIX.FEA.ResultCaseType.ModeShape)
					return text;
				// Every result type except None is listed, so a new enum member is included
				// automatically once GetResultRange handles it.
				foreach (VAResultFilter.CableResultType type in Enum.GetValues(typeof(VAResultFilter.CableResultType)))
				{
					if (type == VAResultFilter.CableResultType.None)
						continue;
					var name = type.DisplayName();
					ETUnit unit;
                    var results = GetResultRange(type, out unit);
                    // A line is written when either extreme is nonzero; equal extremes print once,
                    // and others print as "min --> max".
                    if (!DoubleUtility.IsZero(results[0]) || !DoubleUtility.IsZero(results[1]))
						if (DoubleUtility.Equals(results[0], results[1]))
							text += "\n " + name + ": " + Unit.show(unit, results[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
						else
							text += "\n " + name + ": " + Unit.show(unit, results[0], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + " --> " + Unit.show(unit, results[1], ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
				}
				return text;
			}
		}

        double[] GetResultRange(VAResultFilter.CableResultType rt, out ETUnit unit)
        {
            // Values are sampled at the same nDivisions+1 points the geometry uses.
            int nPoints = nDivisions + 1;
            var result = mResult;
            IReadOnlyList<double> dS = null;
            unit = ETUnit.UNITLESS_UNIT;

            switch (rt)
            {
                case VAResultFilter.CableResultType.Dx:
					dS = result.Values(Core.Engineering.Results.CableResults.GlobalDX, nPoints);
					unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
                case VAResultFilter.CableResultType.Dy:
					dS = result.Values(Core.Engineering.Results.CableResults.GlobalDY, nPoints);
					unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
                case VAResultFilter.CableResultType.Dz:
					dS = result.Values(Core.Engineering.Results.CableResults.GlobalDZ, nPoints);
					unit = ETUnit.LENGTH_SMALL_UNIT;
					break;
                case VAResultFilter.CableResultType.fa:
					dS = result.Values(Core.Engineering.Results.CableResults.Stress, nPoints);
					unit = ETUnit.STRESS_UNIT;
					break;
                case VAResultFilter.CableResultType.Fx:
					dS = result.Values(Core.Engineering.Results.CableResults.Force, nPoints);
					unit = ETUnit.FORCE_UNIT;
					break;
            }
            // Starting from the opposite extremes lets the first sample replace both; for example,
            // samples {2, -1, 5} give [-1, 5]. An empty sample list returns [MaxValue, MinValue].
            var range = new double[] { double.MaxValue, double.MinValue };
            foreach (var d in dS)
            {
                range[0] = Math.Min(range[0], d);
                range[1] = Math.Max(range[1], d);
            }
            return range;
        }


    }
}
