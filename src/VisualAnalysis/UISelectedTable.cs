/*
 * Presents the currently selected report table as editable properties for a property grid. Getters
 * read from the wrapped table and fall back to placeholder values when no table is selected.
 * Setters never write to the table; they forward each change to VA.Controller's active-report
 * methods. UIObject overrides keyed by property name supply visibility, enum display names,
 * drop-down items and read-only state. The table and its extreme-filter builder are stored in
 * readonly fields at construction, so an instance always wraps the same table.
 */
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VisualAnalysis
{
	public class UISelectedTable : UIObject
	{
		[Browsable(false)]
		public IReportTable Table => mTable;

		public UISelectedTable(IReportTable table)
		{
			mTable = table;
			// The builder is made from the table's ExtremeFilter once, and is null when no table
			// is passed.
			mExtremes = Table?.ExtremeFilter.ToBuilder();
		}

		[DisplayName("Title")]
		[Description("The title to use at the top of the table in the report")]
		[Category("Selected Table")]
		public string Title
		{
			// This placeholder text is also compared in IsPropertyReadOnly, so the two strings
			// must stay identical.
			get => Table?.Title ?? "(Click inside a table)";
			set
			{
				// Blank or whitespace-only titles are dropped without any message.
				if (!string.IsNullOrWhiteSpace(value))
				{
					VA.Controller.ActiveReportRenameSelectedTable(value);
				}
			}
		}

		[Description("Select which column to use when sorting the table data.\r\nThe remaining columns will be sorted in ascending order\r\nfrom left to right.")]
		[Category("Selected Table")]
		[DisplayName("Sort Column")]
		[StringComboBox]
		public string SortColumn
		{
			get
			{
				if (Table == null)
				{
					return "";
				}

				if (!Table.IncludedColumns.Any())
				{
					return "";
				}

				// Table.SortColumn is used as a zero-based position in IncludedColumns: with
				// columns A, B, C and SortColumn 2, the getter returns "C".
				int first = Table.SortColumn;
				return Table.IncludedColumns.Skip(first).First().Header;
			}

			set
			{
				// The header text picked from the drop-down built in StringDropDownOptions is
				// passed to the controller unchanged.
				VA.Controller.ActiveReportSortColumn(value);
			}
		}

		[Description("Ascending = A>Z and Smallest>Largest.\r\nDecending = Z>A and Largest>Smallest")]
		[DisplayName("Sort Order")]
		[Category("Selected Table")]
		public ColumnSortOrder SortOrder
		{
			get => Table?.SortOrder ?? ColumnSortOrder.Ascending;
			set => VA.Controller.ActiveReportSortOrder(value);
		}

		[Description("Locations along member or cable (3-201) for interpolated results. \r\nDecrease for shorter reports. Use other tables for locating exact extremes.")]
		[Category("Selected Table")]
		[DisplayName("Result Offsets")]
		public string MemberLocations
		{
			// "Error!" appears in the grid when no table is selected.
			get => Table?.MemberResultLocations.ToString() ?? "Error!";
			set
			{
				if (int.TryParse(value, out int locationCount))
				{
					// Counts from 2 through 201 inclusive are forwarded. Input such as "1", "500"
					// or "abc" is ignored and the previous value remains.
					if (locationCount >= 2 && locationCount <= 201)
					{
						VA.Controller.ActiveReportMemberResultLocations(locationCount);
					}
				}
			}
		}

		[Description("How much of the page width should the table occupy? Combine with Allow Side-by-Side to make shorter reports.")]
		[DisplayName("Page Width")]
		[Category("Selected Table")]
		public TableWidthType WidthType
		{
			get => Table?.WidthType ?? TableWidthType.Full;
			set => VA.Controller.ActiveReportWidthType(value);
		}

		/// <summary>
		/// This has no display attributes, and Visible shows it only for tables whose
		/// CouldShowExtremesOnly is true.
		/// </summary>
		public ExtremeFilterBuilder Extremes => mExtremes;

		[Category("Selected Table")]
		[Description("Specify the level of details to see for design results. Summary is one row per member, \r\nTypical is one row per member for each check-type, and verbose is everything checked.")]
		[DisplayName("Conciseness")]
		public Conciseness Conciseness
		{
			get => Table?.ConcisenessLevel ?? Conciseness.Summary;
			set => VA.Controller.ActiveReportDesignConciseness(value);
		}

		[DisplayName("Include Parameters")]
		[BooleanText("Yes", "No")]
		[Description("Show or hide input design parameters and settings for each group.")]
		[Category("Selected Table")]
		public bool EchoInput
		{
			get => Table?.EchoInput ?? false;
			set => VA.Controller.ActiveReportDesignShowInput(value);
		}

		[Description("Plate stresses are calculated at the mid-thickness. At top or bottom they are combined with stresses due to bending forces.")]
		[Category("Selected Table")]
		[DisplayName("Plate Plane")]
		public PlaneFilter PlatePlane
		{
			get => Table?.PlatePlaneFilter ?? PlaneFilter.MidPlane;
			set => VA.Controller.ActiveReportPlane(value);
		}

		/// <summary>
		/// Supplies display-name-to-value maps for the four enum properties. Any other name goes to
		/// the base class.
		/// </summary>
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(SortOrder):
					return mSortOrderMap.Value;

				case nameof(WidthType):
					return mWidthTypeMap.Value;

				case nameof(Conciseness):
					return mConcisenessMap.Value;

				case nameof(PlatePlane):
					return mPlaneMap.Value;

				default:
					return base.EnumConverter(propertyName);
			}
		}

		public override bool Visible(string propertyName, string categoryName)
		{
			// While no project is open, every property is hidden, including Title.
			if (VA.Controller.IsProjectOpen)
			{
				bool haveTable = Table != null;

				switch (propertyName)
				{
					case nameof(Title):
						return true;

					case nameof(MemberLocations):
						if (!haveTable)
						{
							return false;
						}

						// Result offsets only apply to member result and cable part result tables.
						if (Table.DataType == typeof(IXRARIX.VisualAnalysis.Data.Reporting.MemberResults))
						{
							return true;
						}

						return Table.DataType == typeof(IXRARIX.VisualAnalysis.Data.Reporting.CablePartResults);

					case nameof(Conciseness):
					case nameof(EchoInput):
						if (haveTable && Table.HasSubTables)
						{
							// Tables with sub-tables show these two options, but a
							// MemberPlanCheckTable hides them even when it has sub-tables.
							return (Table is IXRARIX.VisualAnalysis.Data.Reporting.MemberPlanCheckTable) == false;
						}
						return false;

					case nameof(PlatePlane):
						if (!haveTable)
						{
							return false;
						}

						return Table.NeedsPlaneFilter;

					case nameof(SortColumn):
					case nameof(SortOrder):
						if (haveTable)
						{
							// Graphic tables are not sorted, so both sort properties are hidden
							// for them.
							return Table.Group != TableGroup.Graphic;
						}
						return false;

					case nameof(Extremes):
						if (haveTable)
						{
							return Table.CouldShowExtremesOnly;
						}
						return false;

					case nameof(WidthType):
					// WidthType and any property not listed above are visible whenever a table is
					// selected.
					default:
						return haveTable;
				}
			}

			return false;
		}

		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			// Other property names, or no selected table, give an empty list.
			List<string> items = new List<string>();
			if (propertyName == nameof(SortColumn))
			{
				if (Table != null)
				{
					foreach (var col in Table.IncludedColumns)
					{
						items.Add(col.Header);
					}
				}
			}
			return items;
		}

		public override bool IsPropertyReadOnly(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(Title):
					// Title is read-only while the placeholder is shown, so typing a title is only
					// possible once a table is selected.
					return Title == "(Click inside a table)";
			}
			return base.IsPropertyReadOnly(propertyName);
		}

		readonly IXRARIX.Data.Report.IReportTable mTable;
		readonly ExtremeFilterBuilder mExtremes;

		/// <summary>
		/// These maps are static and lazy. Each is built once, on first use, and shared by all
		/// instances. Display names come from ReportEnumHelper.Name.
		/// </summary>
		static readonly Lazy<IReadOnlyDictionary<string, Enum>> mSortOrderMap = MakeLazyMap<ColumnSortOrder>(ReportEnumHelper.ColumnSortOrders, i => ReportEnumHelper.Name(i));
		static readonly Lazy<IReadOnlyDictionary<string, Enum>> mWidthTypeMap = MakeLazyMap<TableWidthType>(ReportEnumHelper.TableWidthTypes, i => ReportEnumHelper.Name(i));
		static readonly Lazy<IReadOnlyDictionary<string, Enum>> mConcisenessMap = MakeLazyMap<Conciseness>(ReportEnumHelper.Concisenesses, i => ReportEnumHelper.Name(i));
		static readonly Lazy<IReadOnlyDictionary<string, Enum>> mPlaneMap = MakeLazyMap<PlaneFilter>(ReportEnumHelper.PlaneFilters, i => ReportEnumHelper.Name(i));
	}
}
