/*
 * Builds a TableData from a list of objects by reflection, with one column per readable property
 * of the given type whose type is listed in ReflectionUtility.DisplayValueTypes and one row per
 * object. The candidate columns are fixed in the constructor. SetVisiblePropertyNames picks and
 * orders a subset of them, and SetData replaces the rows. Each of these calls builds a new
 * TableData instance, so callers should read TableData again after any change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Reporting
{
	public class ReflectionTable
	{
		private string mTitle;
		private Type mObjectType;
		private readonly string mFootnote;
		private List<object> mDataObjects;
		private List<PropertyInfo> mAllProperties;
		private List<PropertyInfo> mVisibleProperties;
		private TableData mTableData;

		public ReflectionTable(string title,
							   Type objectType, 
							   string footnote = null)
		{
			Debugging.CheckCondition(string.IsNullOrEmpty(title) == false);
			Debugging.AssertObject(objectType, "objectType can't be null in ReflectionTable");

			mTitle = title;
			mObjectType = objectType;
			mFootnote = footnote;

			mAllProperties = new List<PropertyInfo>();

			// Properties that are null, write-only, or of a type not in DisplayValueTypes are
			// skipped without notice, so they can never be requested as columns later.
			var properties = ReflectionUtility.BrowsableProperties(mObjectType);
			foreach (var prop in properties)
			{
				if (prop == null)
					continue;

				if (prop.CanRead == false)
					continue;

				var pt = prop.PropertyType;
				if (ReflectionUtility.DisplayValueTypes.Contains(pt))
				{
					mAllProperties.Add(prop);
				}
			}

			Debugging.AssertCondition(mAllProperties.Count() > 0, "can't have a table without columns (constructor)");

			mVisibleProperties = new List<PropertyInfo>(mAllProperties);

			mDataObjects = new List<object>();

			// A table with headings and zero rows is built here, so TableData is usable before
			// SetData is ever called.
			CreateTableData();
		}

		public string Title
		{ get { return mTitle; } }

		public TableData TableData
		{ get { Debugging.CheckCondition(mTableData != null); return mTableData; } }

		public void SetVisiblePropertyNames(IEnumerable<string> names)
		{
			Debugging.CheckCondition(names != null);

			if (names != null)
			{
				Debugging.AssertCondition(names.Count() > 0, "can't ask for a table without any columns");

				Debugging.AssertCondition(mVisibleProperties != null, "visible properties should not be null here");

				mVisibleProperties.Clear();

				// Columns appear in the order of the requested names, not in declaration order.
				// For example, names {"B","A"} give column B, then A. An unknown name is left out,
				// and a repeated name gives that column twice.
				foreach (var requested in names)
				{
					var prop = mAllProperties.Find(p => p.Name == requested);
					Debugging.CheckCondition(prop != null);

					if (prop != null)
					{
						mVisibleProperties.Add(prop);
					}
				}

				Debugging.AssertCondition(mVisibleProperties.Count() > 0, "can't have a table without columns");

				CreateTableData();
			}
		}

		public void SetData(IEnumerable<object> data)
		{
			Debugging.CheckCondition(data != null);
			if (data != null)
			{
				// The sequence is copied into a list, so later changes to the source are not seen
				// until SetData is called again.
				mDataObjects = data.ToList();
				CreateTableData();
			}
		}

		private void CreateTableData()
		{
			// The table is sized to exactly visible columns × objects. For example, 3 properties
			// and 4 objects give 12 data cells.
			mTableData = new TableData(mTitle, mVisibleProperties.Count, mDataObjects.Count, mFootnote);

			foreach (var prop in mVisibleProperties)
			{
				mTableData.SetHeading(ReflectionUtility.PropertyDisplayName(prop));
				mTableData.SetSubHeading(ReflectionUtility.UnitLabel(prop));
			}

			// Cells are written row by row (each object, then each property), which is the order
			// GetDataRow uses to slice rows back out.
			foreach (var dataObject in mDataObjects)
			{
				foreach (var prop in mVisibleProperties)
				{
					mTableData.SetData(ReflectionUtility.DisplayValue(prop, dataObject, false));
				}
			}
		}
	}
}
