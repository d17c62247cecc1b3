/*
 * Wraps a mass-case choice for a property inspector: whether additional mass is used, which case
 * supplies it and which direction counts. The case must be the name of a factored combination
 * included in analysis; that list is read from the project on each use, and any other name becomes
 * null. Include is derived from Case, and Case and Direction are visible only while it is true.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	public class UIMassCase : UIObject
	{
		public UIMassCase(string massCase, Cartesian direction)
		{
			Case = massCase;
			// An unknown or null name clears the case, which also makes Include false.
			if (!MassCases.Contains(Case))
				Case = null;

			Direction = direction;
		}

		[DisplayName("Additional Mass?")]
		[BooleanText("Yes", "No")]
		public bool Include
		{
			get { return Case != null; }
			set
			{
				if (value != Include)
				{
					// Turning it on picks the first available case; with none available Case stays
					// null and Include still reads false.
					Case = value ? MassCases.FirstOrDefault() : null;
				}
			}
		}

		[Description("The loads in this case will be treated as additional mass.")]
		[StringComboBox]
		public string Case { get; set; }

		[Description("Only loads in this direction will be treated as mass.")]
		public Cartesian Direction { get; set; }

		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (propertyName != "Case")
				return base.StringDropDownOptions(propertyName);

			IReadOnlyList<string> data = MassCases;
			return data;
		}

		public override bool Visible(string propertyName, string categoryName)
		{
			if (propertyName != "Case" && propertyName != "Direction")
				return base.Visible(propertyName, categoryName);

			return Include;
		}

		private List<string> MassCases
		{
			get
			{
				return VA.Controller.Project
					.LoadManager.FactoredCombinations
					.Where((c) => c.IncludeInAnalysis)
					.Select((c) => c.Name)
					.ToList();
			}
		}

		/// <summary>
		/// Built once on first use and shared by all instances.
		/// </summary>
		private static Lazy<IReadOnlyDictionary<string, Enum>> Directions = MakeLazyMap(Core.Utility.CartesianHelpers.Cartesians, (c) => Core.Utility.CartesianHelpers.ToString(c));
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName != "Direction")
				return base.EnumConverter(propertyName);

			return Directions.Value;
		}

		public override bool IsPropertyReadOnly(string propertyName)
		{
			if (propertyName != "Include")
				return base.IsPropertyReadOnly(propertyName);

			// Include cannot be changed while no combination is available.
			return !MassCases.Any();
		}

		public override string Category(string propertyName)
		{
			return "Mass";
		}
	}
}
