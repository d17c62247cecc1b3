/*
 * Shows a cable's results in a property grid, drawing on two summaries. A CableExtremes supplies
 * the axial force, the axial stress and the local displacements, and a GlobalDisplacementSummary
 * supplies the global displacements. One constructor derives both summaries and the name from a
 * single CableResult; the other accepts summaries and a name that were built elsewhere. Every
 * result property only passes a value through from the matching summary.
 */
using IXRARIX.VisualAnalysis.Data.Results;
using System.ComponentModel;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualAnalysis.Management.ViewModels.Results
{
	[DisplayName("Cable Result")]
	public class UICableResult : UIVAResult
	{
		#region Constructors
		public UICableResult(CableResult result)
		{
			Debugging.AssertObject(result, "cable result passed to UICableResult");
			// Both summaries are built from the same result, so the local and global values
			// describe the same cable and load case.
			CableResults = new CableExtremes(result);
			GlobalDisplacements = new GlobalDisplacementSummary(result);

			mName = result.Name;
		}

		public UICableResult(CableExtremes summary, GlobalDisplacementSummary globalDisplacements, string name)
		{
			Debugging.AssertObject(summary, "CableResultSummary sent to UICableResult");
			CableResults = summary;
			GlobalDisplacements = globalDisplacements;

			mName = name;
		}
		#endregion
		#region Fields
		/// <summary>
		/// The name is captured once at construction, so CableName keeps showing that string even
		/// if the cable's name changes later.
		/// </summary>
		private readonly string mName;
		#endregion
		#region Properties
		[Category("Selected")]
		[DisplayName("Cable")]
		[Description("The data object associated with this result.")]
		public string CableName
		{
			get { return mName; }
		}

		public readonly CableExtremes CableResults;

		public readonly GlobalDisplacementSummary GlobalDisplacements;
		#endregion

		#region Reactions
		/// <summary>
		/// The force and stress use the NOT_NEGATIVE_VALUE range, while every displacement below
		/// accepts any sign.
		/// </summary>
		[Description("Shows the extreme axial force in this load case for all cables or cable segments.")]
		[Category("Reactions")]
		[DisplayName("Fx")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		public ResultRange Fx
		{
			get { return CableResults.Fx; }
		}

		[Description("Shows the extreme axial stress in this load case for all cables or cable segments.")]
		[Category("Reactions")]
		[DisplayName("fa")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		public ResultRange Fa
		{
			get { return CableResults.Fa; }
		}
		#endregion

		#region DisplacementsLocal
		/// <summary>
		/// Lower-case dx, dy and dz are local-axis values from CableResults. The upper-case DX, DY
		/// and DZ further down are global-axis values from GlobalDisplacements, and their names
		/// differ only in case.
		/// </summary>
		[Description("Shows the extreme displacements in the local x direction for all cables or cable segments.")]
		[Category("Displacements")]
		[DisplayName("dx")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange Dx
		{
			get { return CableResults.Dx; }
		}

		[Description("Shows the extreme displacements in the local y direction for all cables or cable segments.")]
		[Category("Displacements")]
		[DisplayName("dy")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange Dy
		{
			get { return CableResults.Dy; }
		}

		[Description("Shows the extreme displacements in the local z direction for all cables or cable segments.")]
		[Category("Displacements")]
		[DisplayName("dz")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange Dz
		{
			get { return CableResults.Dz; }
		}
		#endregion
		#region Displacements
		[Description("Shows the extreme displacements in the global X direction for all cables or cable segments.")]
		[Category("Displacements")]
		[DisplayName("dX")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange DX
		{
			get { return GlobalDisplacements.DX; }
		}

		[Description("Shows the extreme displacements in the global Y direction for all cables or cable segments.")]
		[Category("Displacements")]
		[DisplayName("dY")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange DY
		{
			get { return GlobalDisplacements.DY; }
		}

		[Description("Shows the extreme displacements in the global Z direction for all cables or cable segments.")]
		[Category("Displacements")]
		[DisplayName("dZ")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.ANY_VALUE)]
		public ResultRange DZ
		{
			get { return GlobalDisplacements.DZ; }
		}
		#endregion
	}
}
