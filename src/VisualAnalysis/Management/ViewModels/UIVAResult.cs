/*
 * Base class for result view models. It overrides DisplayValue so that any property whose raw
 * value is a ResultRange is shown through range.Show. GetFormat supplies the format and
 * significant digits for that property, and all other values fall back to the base formatting.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Core.Engineering.Results;

namespace IXRARIX.VisualAnalysis.Management.ViewModels
{
	public abstract class UIVAResult : UIObject
	{
		protected UIVAResult()
		{
		}

		#region Display Values
		public override string DisplayValue(string propertyName, bool showUnit)
		{
			ResultRange range = GetRawValue(propertyName) as ResultRange;
			if (range != null)
			{
				System.Reflection.PropertyInfo property = GetProperty(propertyName);
				ETUnitFormat format;
				int significantDigits;
				GetFormat(propertyName, property, out format, out significantDigits);

				// SHOW_UNIT is passed regardless of the showUnit argument, so range values are
				// always shown with their unit.
				return range.Show(format, significantDigits, ETShowUnit.SHOW_UNIT);
			}
			return base.DisplayValue(propertyName, showUnit);
		}
		#endregion
	}
}
