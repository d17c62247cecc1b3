using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Reads the display attributes of types and properties: DisplayName, Browsable and the
    /// program's own Units, Format and BooleanText.
    /// </summary>
    public static class ReflectionUtility
    {
        private static readonly HashSet<Type> mDisplayValueTypes = new HashSet<Type>
        {
            typeof(string), typeof(double), typeof(float), typeof(int), typeof(long), typeof(short), typeof(bool),
            typeof(double?), typeof(float?), typeof(int?), typeof(long?), typeof(short?), typeof(bool?)
        };

        /// <summary>
        /// The property types a value can be shown for as a single text.
        /// </summary>
        public static IReadOnlyCollection<Type> DisplayValueTypes => mDisplayValueTypes;

        /// <summary>
        /// The public instance properties that can be read and are not marked Browsable(false).
        /// </summary>
        public static IEnumerable<PropertyInfo> BrowsableProperties(Type type)
            => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                   .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && (p.GetCustomAttribute<BrowsableAttribute>()?.Browsable ?? true));

        /// <summary>
        /// The type's DisplayName attribute, or else its name.
        /// </summary>
        public static string DisplayName(Type type) => type.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? type.Name;

        public static string PropertyDisplayName(PropertyInfo property) => property.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? property.Name;

        /// <summary>
        /// The name of the unit the property is shown in, or an empty string if it has none.
        /// </summary>
        public static string UnitLabel(PropertyInfo property)
        {
            var units = property.GetCustomAttribute<UnitsAttribute>();
            return units == null ? string.Empty : Unit.showUnit(units.Unit);
        }

        public static string DisplayValue(PropertyInfo property, object obj, bool showUnit)
            => FormatValue(property, property.GetValue(obj), property.GetCustomAttribute<UnitsAttribute>(), showUnit);

        /// <summary>
        /// Writes a property's value: a double in its units (unitless without a Units attribute)
        /// with its Format, a bool with its BooleanText, an enum by its nice name, a dictionary of
        /// numbers as "key value" pairs and anything else by ToString. Null gives an empty string.
        /// </summary>
        internal static string FormatValue(PropertyInfo property, object value, UnitsAttribute units, bool showUnit)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case double number:
                    return FormatNumber(property, number, units, showUnit);
                case bool flag:
                    var text = property.GetCustomAttribute<BooleanTextAttribute>();
                    return text == null ? flag.ToString() : flag ? text.TrueText : text.FalseText;
                case Enum item:
                    return item.GetNiceName();
                case IEnumerable<KeyValuePair<string, double>> entries:
                    return string.Join(", ", entries.Select(e => e.Key + " " + FormatNumber(property, e.Value, units, showUnit)));
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.CurrentCulture);
                default:
                    return value.ToString();
            }
        }

        internal static string FormatNumber(PropertyInfo property, double value, UnitsAttribute units, bool showUnit)
        {
            var format = property.GetCustomAttribute<FormatAttribute>();
            return Unit.show(units?.Unit ?? ETUnit.UNITLESS_UNIT, value, format?.Format ?? ETUnitFormat.NICE_UNIT, format?.Decimals ?? -1,
                showUnit ? ETShowUnit.SHOW_UNIT : ETShowUnit.NO_UNIT);
        }
    }
}
