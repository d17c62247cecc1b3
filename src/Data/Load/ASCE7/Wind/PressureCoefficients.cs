using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Utility.Reflection;
using static IXRARIX.Core.Units.ETUnit;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
	/// <summary>
	/// The final pressure coefficients that were used in determining the wind loads.
	/// </summary>
	public class PressureCoefficients : UIObject
	{
		/// <summary>
		/// Takes a snapshot of every input; RoofCps copies the roof regions in order so keys run
		/// "Region 1: Cp", "Region 2: Cp", and so on.
		/// </summary>
		public PressureCoefficients(BaseGustResult g, double cpWind, double cpLee, double cpSide, Enclosure e, double? ri, double gcpi, RoofCp roof)
		{
			Gust = g;
			CpWindward = cpWind;
			CpLeeward = cpLee;
			CpSide = cpSide;
			Enclosure = e;
			Ri = ri;
			GCpi = gcpi;
			// Key format matches the builder's CpValues, so the report and the editor label
			// regions the same way.
			RoofCps = roof.Regions.Select((x, i) => (Name: $"Region {i + 1}: Cp", Value: x)).ToDictionary(p => p.Name, p => p.Value);
		}

		public BaseGustResult Gust { get; }

		#region Public properties

		/// <summary>
		/// The external pressure coefficient to apply to surfaces on the windward side of the building in the wind direction under consideration.
		/// </summary>
		[Category("External Wall")]
		[Description("The external pressure coefficient for the windward wall.")]
		[Units(UNITLESS_UNIT)]
		[DisplayName("Cp - Windward")]
		public double CpWindward { get; }

		/// <summary>
		/// The external pressure coefficient to apply to surfaces on the leeward side of the building in the wind direction under consideration.
		/// </summary>
		[Category("External Wall")]
		[Description("The external pressure coefficient for the leeward wall.")]
		[Units(UNITLESS_UNIT)]
		[DisplayName("Cp - Leeward")]
		public double CpLeeward { get; }

		/// <summary>
		/// The external pressure coefficient to apply to surfaces on the side of the building in the wind direction under consideration.
		/// </summary>
		[Category("External Wall")]
		[Description("The external pressure coefficient for the side walls.")]
		[Units(UNITLESS_UNIT)]
		[DisplayName("Cp - Side")]
		public double CpSide { get; }

		/// <summary>
		/// The building enclosure when this direction receives positive external wind pressure.
		/// </summary>
		[Category("Internal")]
		[Description("The building enclosure when this direction receives positive external wind pressure.")]
		[DisplayName("Enclosure")]
		public Enclosure Enclosure { get; }

		/// <summary>
		/// The large volume factor, Ri, when one applies.
		/// </summary>
		[Category("Internal")]
		[DisplayName("Large Volume, Ri")]
		[Description("The large volume factor as defined in Section 26.13.1.")]
		[Units(UNITLESS_UNIT)]
		public double? Ri { get; }

		/// <summary>
		/// The internal pressure coefficient to use in the calculations.
		/// </summary>
		[Category("Internal")]
		[DisplayName("GCpi")]
		[Description("The internal pressure coefficient.")]
		[Units(UNITLESS_UNIT)]
		public double GCpi { get; }

		/// <summary>
		/// The external pressure coefficients to apply to roof surfaces in different locations on the roof in the wind direction under consideration.
		/// </summary>
		[Category("External Roof")]
		[Description("The external pressure coefficients for the defined roof regions.")]
		[ReadOnly(true)]
		[Units(UNITLESS_UNIT)]
		public Dictionary<string, double> RoofCps { get; }

		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
			=> propertyName == nameof(Enclosure) ? sEnclosureMap.Value : base.EnumConverter(propertyName);

		/// <summary>
		/// GCpi is shown with a "+/- " prefix because the internal coefficient is applied as both a
		/// positive and a negative value.
		/// </summary>
		public override string DisplayValue(string propertyName, bool showUnit)
			=> (propertyName == nameof(GCpi) ? "+/- " : string.Empty) + base.DisplayValue(propertyName, showUnit);

		/// <summary>
		/// Ri is hidden whenever no large volume factor applies, so a null value never appears in
		/// the grid.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
			=> propertyName == nameof(Ri) ? Ri.HasValue : base.Visible(propertyName, categoryName);

		#endregion

		/// <summary>
		/// The report is built from this object's property categories, so category and display
		/// names set the report rows.
		/// </summary>
		public DataTable GetReportTable(string title) => Utilities.ThreeColumnDataTable(title, BuildReport().SubCategories);

		/// <summary>
		/// Built on first use and shared by all instances.
		/// </summary>
		private static readonly Lazy<IReadOnlyDictionary<string, Enum>> sEnclosureMap = MakeLazyMap(Utilities.Enclosures, i => Utilities.Name(i));
	}
}
