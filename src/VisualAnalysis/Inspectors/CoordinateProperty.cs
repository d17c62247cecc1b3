/*
 * Exposes the project's coordinate system as a string drop-down property whose value is a display
 * name from mOptions. Reading maps the criteria's DefaultCoordinateSystem to its name, or gives
 * Cartesian when no project is open. Writing maps the chosen name back, applies it to a copy of
 * the criteria through ModifyCriteria and then invokes the modified callback.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Inspectors
{
	public class CoordinateProperty : IXRARIXPropertyInfo
	{
		/// <summary>
		/// Replaces the no-op callback set in the constructor; SetValue invokes it after every
		/// criteria change.
		/// </summary>
		public void SetModifiedDelegate(Action a)
		{
			Core.Utility.Debugging.AssertObject(a, "action passed to CoordinateProperty");
			mOnModified = a;
		}

		public bool IsDialogControl { get { return false; } }
		public bool IsStringComboBox { get { return true; } }
		public bool HasUnits { get { return false; } }
		public double Parse(string var, out string error)
		{
			error = "Not a double";
			return 0.0;
		}
		public string UnitLabel { get { return null; } }
		public IntValueRange IntRange { get { return IntValueRange.Default; } }
		public Type PropertyType { get { return typeof(string); } }
		public string ID { get { return "CoordinateSystem"; } } // Must be same as Criteria field named.
		public bool IsSameProperty(IXRARIXPropertyInfo otherProp) { return false; }
		public string DisplayName { get { return "System"; } }
		public string Description { get { return "Choose the coordinate system to use for your data."; } }
		public string Category { get { return "Location"; } }
		public bool IsPropertyReadOnly { get { return false; } }
		public IReadOnlyDictionary<string, Enum> DropDownOptions { get { return null; } }

		public IReadOnlyList<String> StringDropDownOptions
		{
			get
			{
				if (VA.Controller.Project.Criteria.IsPlaneStructure)
					return mOptions.Values.Where(i => i == "Cartesian" || i == "Polar Z").ToList();		// Only the xy plane options are available
				return mOptions.Values.ToList();	// Can pick a spherical or polar coordinate system
			}
		}

		public bool IsVisible { get { return true; } }
		public void ShowDialog() { }
		public string DisplayBoolean() { return null; }

		public object GetValue()
		{
			return GetRawValue();
		}

		/// <summary>
		/// GetValue and the drop-down both work in display names, not enum values.
		/// </summary>
		public object GetRawValue()
		{
			if (VA.Controller.IsProjectOpen)
			{
				var coord = VA.Controller.Project.Criteria.CoordinateSystem;
				return mOptions[coord];
			}
			return mOptions[DefaultCoordinateSystem.Cartesian];
		}

		public void SetValue(object value)
		{
			if (VA.Controller.IsProjectOpen)
			{
				// A new VACriteria is built from the current one and handed to the controller,
				// rather than editing Project.Criteria in place.
				var criteria = new VACriteria(VA.Controller.Project.Criteria);
				// The value's text must equal a display name such as "Polar X" exactly; Single
				// throws on a name that matches no entry.
				var coord = mOptions.Single(e => e.Value == value.ToString()).Key;
				criteria.CoordinateSystem = coord;

				VA.Controller.ModifyCriteria(criteria);
				mOnModified();
			}
		}

		public CoordinateProperty()
		{
			mOnModified = () => { };
		}

		Action mOnModified;
		/// <summary>
		/// Shared by every instance; the names are what the drop-down shows and what SetValue
		/// expects back.
		/// </summary>
		static Dictionary<DefaultCoordinateSystem, string> mOptions = new Dictionary<DefaultCoordinateSystem, string>()
		{
			{DefaultCoordinateSystem.Cartesian, "Cartesian"},
			{DefaultCoordinateSystem.PolarX, "Polar X"},
			{DefaultCoordinateSystem.PolarY, "Polar Y"},
			{DefaultCoordinateSystem.PolarZ, "Polar Z"},
			{DefaultCoordinateSystem.Spherical, "Spherical"},
		};
	}
}
