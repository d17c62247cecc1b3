/*
 * Shows one area side result summary as read-only ResultRange properties in three categories:
 * Detailed, Average and Resultant. Both constructors end with Results set. One stores a ready
 * summary; the other builds the summary from a raw AreaSideResult. Every property getter only
 * passes a value through from that summary. The attributes give each property its grid category,
 * label, description and unit kind. Display goes through UIVAResult.DisplayValue, which formats
 * any ResultRange.
 */
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualAnalysis.Data.Results;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Management.ViewModels.Results
{
	[DisplayName("Area Side Result")]
	public class UIAreaSideResult : UIVAResult
	{
		/// <summary>
		/// Readonly, so the view stays bound to the one summary chosen at construction, and every
		/// getter below reads from it.
		/// </summary>
		public readonly AreaSideResultSummary Results;
		
		public UIAreaSideResult(IXRARIX.Core.Engineering.Results.AreaSideResultSummary result)
		{
			// The argument is asserted before it is stored, so a missing summary is caught at
			// construction rather than on the first property read.
			Debugging.AssertObject(result, "result passed to UIAreaSideResult");
			this.Results = result;
		}

		public UIAreaSideResult(AreaSideResult result)
		{
			Debugging.AssertObject(result, "result passed to UIMemberForce");

			// A raw side result is first turned into a summary, so both constructors leave the
			// object in the same shape.
			AreaSideResultSummary r = new AreaSideResultSummary(result);
			this.Results = r;
		}


		#region Demand
		/// <summary>
		/// The Detailed and Average groups use linear force and linear moment units, that is,
		/// values per unit length along the boundary.
		/// </summary>
		[Description("Shows the internal unit axial force acting at this wall's boundary.")]
		[Category("Detailed")]
		[DisplayName("In-Plane Axial")]
		[Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange InPlaneAxial
		{
			get { return Results.InPlaneAxial; }
		}

		[Category("Detailed")]
		[Description("Shows the internal unit in-plane shear force acting at this wall's boundary.")]
		[DisplayName("In-Plane Shear")]
		[Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange InPlaneShear
		{
			get { return Results.InPlaneShear; }
		}

		[Category("Detailed")]
		[Description("Shows the unit bending moment acting about an axis parallel to the wall's boundary.")]
		[DisplayName("Flexural Moment")]
		[Units(ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange FlexuralMoment
		{
			get { return Results.FlexuralMoment; }
		}

		[Category("Detailed")]
		[Description("Shows the unit flexural shear acting perpendicular to this wall's boundary.")]
		[DisplayName("Flexural Shear")]
		[Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange FlexuralShear
		{
			get { return Results.FlexuralShear; }
		}
		#endregion
		#region Average
		/// <summary>
		/// The same display names recur in the Detailed, Average and Resultant categories, so only
		/// the category tells them apart in the grid; the property names must stay distinct.
		/// </summary>
		[Category("Average")]
		[Description("Shows the average unit in-plane shear force acting at this wall's boundary.")]
		[DisplayName("In-Plane Axial")]
		[Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange InPlaneAxialAverage
		{
			get { return Results.InPlaneAxialAverage; }
		}

		[Category("Average")]
		[Description("Shows the average internal unit in-plane shear force acting at this wall's boundary.")]
		[DisplayName("In-Plane Shear")]
		[Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange InPlaneShearAverage
		{
			get { return Results.InPlaneShearAverage; }
		}

		[Category("Average")]
		[Description("Shows the average unit bending moment acting about an axis parallel to the wall's boundary.")]
		[DisplayName("Flexural Moment")]
		[Units(ETUnit.LINEAR_MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange FlexuralMomentAverage
		{
			get { return Results.FlexuralMomentAverage; }
		}

		[Category("Average")]
		[Description("Shows the average unit flexural shear acting perpendicular to this wall's boundary.")]
		[DisplayName("Flexural Shear")]
		[Units(ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange FlexuralShearAverage
		{
			get { return Results.FlexuralShearAverage; }
		}
		#endregion
		#region Resultant
		/// <summary>
		/// The Resultant group uses whole FORCE_UNIT and MOMENT_UNIT rather than per-length units.
		/// </summary>
		[Description("Shows the internal unit axial force acting at this wall's boundary.")]
		[Category("Resultant")]
		[DisplayName("In-Plane Axial")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange InPlaneAxialResultant
		{
			get { return Results.InPlaneAxialResultant; }
		}

		[Category("Resultant")]
		[Description("Shows the internal unit in-plane shear force acting at this wall's boundary.")]
		[DisplayName("In-Plane Shear")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange InPlaneShearResultant
		{
			get { return Results.InPlaneShearResultant; }
		}

		[Category("Resultant")]
		[Description("Shows the bending moment acting about an axis parallel to the wall's boundary.")]
		[DisplayName("Flexural Moment")]
		[Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange FlexuralMomentResultant
		{
			get { return Results.FlexuralMomentResultant; }
		}

		[Category("Resultant")]
		[Description("Shows the flexural shear acting perpendicular to this wall's boundary.")]
		[DisplayName("Flexural Shear")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange FlexuralShearResultant
		{
			get { return Results.FlexuralShearResultant; }
		}

		/// <summary>
		/// The overturning moment has no per-length counterpart in the other groups and appears
		/// only here, with moment units.
		/// </summary>
		[Description("Shows the overturning moment on the wall resulting from summing the moments of the axial forces about the wall centerline.")]
		[Category("Resultant")]
		[Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
		[DisplayName("Overturning Moment")]
		public ResultRange OverturningMoment
		{
			get { return Results.OverturningMoment; }
		}
		#endregion
	}
}
