using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility.Reporting;

namespace IXRARIX.Data
{
    /// <summary>
    /// The base of every object shown in a property grid. Each property is described by the
    /// virtual methods below, asked with the property's name; by default they read the property's
    /// attributes (DisplayName, Description, Category, ReadOnly and Browsable from
    /// System.ComponentModel, and Units, Format and BooleanText), and subclasses override them
    /// for the rows that depend on the object's state.
    /// </summary>
    public class UIObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when the rows or categories shown may have changed; an inspector hooks its
        /// OnCategoriesInvalid here so that the grid rebuilds them.
        /// </summary>
        [Browsable(false)]
        public Action CategoriesInvalid { get; set; }

        /// <summary>
        /// A display-name map for an enum property's drop-down, built on first use. The map keeps
        /// the values' order.
        /// </summary>
        public static Lazy<IReadOnlyDictionary<string, Enum>> MakeLazyMap<T>(IEnumerable<T> values, Func<T, string> name) where T : struct, Enum
            => new Lazy<IReadOnlyDictionary<string, Enum>>(() => values.ToDictionary(name, v => (Enum)v));

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Tells the grid that which rows are visible has changed.
        /// </summary>
        public void InvalidateCategories()
        {
            CategoriesInvalid?.Invoke();
            OnPropertyChanged(nameof(CategoriesInvalid));
        }

        /// <summary>
        /// The grid's rows: every readable public property not marked Browsable(false).
        /// </summary>
        public virtual IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
            => ReflectionUtility.BrowsableProperties(GetType()).Select(p => new PropertyRow(this, p)).ToList();

        public virtual string Category(string propertyName) => Property(propertyName)?.GetCustomAttribute<CategoryAttribute>()?.Category ?? CategoryAttribute.Default.Category;

        public virtual string DisplayName(string propertyName)
        {
            var property = Property(propertyName);
            return property == null ? propertyName : ReflectionUtility.PropertyDisplayName(property);
        }

        public virtual string Description(string propertyName) => Property(propertyName)?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;

        /// <summary>
        /// The property's value as the grid shows it. An enum is shown by its key in
        /// <see cref="EnumConverter"/> when there is one; see ReflectionUtility for the rest.
        /// </summary>
        public virtual string DisplayValue(string propertyName, bool showUnit)
        {
            var property = Property(propertyName);
            if (property == null)
                return string.Empty;

            object value = property.GetValue(this);
            if (value is Enum item && EnumConverter(propertyName) is IReadOnlyDictionary<string, Enum> map)
            {
                foreach (var entry in map)
                {
                    if (item.Equals(entry.Value))
                        return entry.Key;
                }
            }
            return ReflectionUtility.FormatValue(property, value, UnitsAttribute(propertyName), showUnit);
        }

        /// <summary>
        /// Every row is visible unless a subclass hides it.
        /// </summary>
        public virtual bool Visible(string propertyName, string categoryName) => true;

        /// <summary>
        /// Read-only when marked ReadOnly(true) or when it has no public setter.
        /// </summary>
        public virtual bool IsPropertyReadOnly(string propertyName)
        {
            var property = Property(propertyName);
            return property == null || property.SetMethod == null || !property.SetMethod.IsPublic
                || (property.GetCustomAttribute<ReadOnlyAttribute>()?.IsReadOnly ?? false);
        }

        public virtual UnitsAttribute UnitsAttribute(string propertyName) => Property(propertyName)?.GetCustomAttribute<UnitsAttribute>();

        /// <summary>
        /// The display names of an enum property's values; null gives the grid's own names.
        /// </summary>
        public virtual IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName) => null;

        /// <summary>
        /// The choices of a StringComboBox property; null when it has none.
        /// </summary>
        public virtual IReadOnlyList<string> StringDropDownOptions(string propertyName) => null;

        public virtual bool CategoryStartsExpanded(string categoryName) => true;

        /// <summary>
        /// The grid's title: the class's DisplayName, with an "s" for several objects.
        /// </summary>
        public virtual string Heading(bool plural)
        {
            string name = ReflectionUtility.DisplayName(GetType());
            return plural ? name + "s" : name;
        }

        /// <summary>
        /// Opens the dialog of a DialogControl property; subclasses show it and then call this,
        /// which reports the property changed.
        /// </summary>
        public virtual void ShowDialog(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets one entry of a dictionary property, which the grid shows as a row per key. The
        /// base writes into the dictionary the property returns; subclasses whose property builds
        /// a new dictionary on each read write the value to their own store first.
        /// </summary>
        public virtual void SetDynamicValue(string propertyName, string key, object value)
        {
            if (Property(propertyName)?.GetValue(this) is IDictionary dictionary && dictionary.Contains(key))
                dictionary[key] = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// A report of the visible rows: one sub-category per grid category, one result per row,
        /// and one per entry of a dictionary property. The heading is the class's DisplayName.
        /// </summary>
        public ReportCategory BuildReport()
        {
            var categories = BrowsableProperties().Where(p => p.IsVisible).GroupBy(p => p.Category)
                .Select(c => new ReportCategory(c.Key, c.SelectMany(ReportRows), Enumerable.Empty<ReportCategory>()));
            return new ReportCategory(Heading(false), Enumerable.Empty<ReportResult>(), categories);
        }

        /// <summary>
        /// The public property of this object with the given name; null when there is none.
        /// </summary>
        protected PropertyInfo GetProperty(string propertyName) => Property(propertyName);

        /// <summary>
        /// The property's current value as it is, before any formatting; null when there is no
        /// such property.
        /// </summary>
        protected object GetRawValue(string propertyName) => Property(propertyName)?.GetValue(this);

        /// <summary>
        /// How the property's numbers are written: the format and decimals of its Format
        /// attribute, or the nice format with the user's decimals (-1) when it has none. A null
        /// property is looked up by name.
        /// </summary>
        protected void GetFormat(string propertyName, PropertyInfo property, out ETUnitFormat format, out int significantDigits)
        {
            var attribute = (property ?? Property(propertyName))?.GetCustomAttribute<FormatAttribute>();
            format = attribute?.Format ?? ETUnitFormat.NICE_UNIT;
            significantDigits = attribute?.Decimals ?? -1;
        }

        private IEnumerable<ReportResult> ReportRows(IXRARIXPropertyInfo row)
        {
            var property = Property(row.ID);
            if (property?.GetValue(this) is IEnumerable<KeyValuePair<string, double>> entries)
                return entries.Select(e => new ReportResult(e.Key, ReflectionUtility.FormatNumber(property, e.Value, UnitsAttribute(row.ID), true)));
            return new[] { new ReportResult(row.DisplayName, DisplayValue(row.ID, true)) };
        }

        private PropertyInfo Property(string propertyName)
            => propertyName == null ? null : GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == propertyName);

        /// <summary>
        /// A grid row for a property of a UIObject, answered by the object's display methods.
        /// </summary>
        private class PropertyRow : IXRARIXPropertyInfo
        {
            private readonly UIObject mOwner;
            private readonly PropertyInfo mProperty;

            public PropertyRow(UIObject owner, PropertyInfo property)
            {
                mOwner = owner;
                mProperty = property;
            }

            public string ID => mProperty.Name;

            public Type PropertyType => mProperty.PropertyType;

            public string DisplayName => mOwner.DisplayName(ID);

            public string Description => mOwner.Description(ID);

            public string Category => mOwner.Category(ID);

            public bool IsVisible => mOwner.Visible(ID, Category);

            public bool IsPropertyReadOnly => mOwner.IsPropertyReadOnly(ID);

            public bool IsDialogControl => mProperty.GetCustomAttribute<DialogControlAttribute>() != null;

            public bool IsStringComboBox => mProperty.GetCustomAttribute<StringComboBoxAttribute>() != null;

            public bool HasUnits => mOwner.UnitsAttribute(ID) != null;

            public string UnitLabel => mOwner.UnitsAttribute(ID) is UnitsAttribute units ? Unit.showUnit(units.Unit) : null;

            public IntValueRange IntRange => mProperty.GetCustomAttribute<IntValueRange>() ?? IntValueRange.Default;

            /// <summary>
            /// The object's own map, else the nice names of the enum's values; null for a
            /// property that is not an enum.
            /// </summary>
            public IReadOnlyDictionary<string, Enum> DropDownOptions
            {
                get
                {
                    var type = Nullable.GetUnderlyingType(PropertyType) ?? PropertyType;
                    if (!typeof(Enum).IsAssignableFrom(type))
                        return null;
                    var map = mOwner.EnumConverter(ID);
                    if (map == null && type.IsEnum)
                        map = Enum.GetValues(type).Cast<Enum>().GroupBy(v => v.GetNiceName()).ToDictionary(g => g.Key, g => g.First());
                    return map;
                }
            }

            public IReadOnlyList<string> StringDropDownOptions => mOwner.StringDropDownOptions(ID);

            /// <summary>
            /// Reads the text in the property's current unit and checks it against the range of
            /// its Units attribute; a property without one is read as a plain number.
            /// </summary>
            public double Parse(string text, out string error)
            {
                var units = mOwner.UnitsAttribute(ID);
                var unitError = ETUnitError.NO_UNIT_ERROR;
                double value = Unit.parse(units?.Unit ?? ETUnit.UNITLESS_UNIT, text, ref unitError, units?.Range ?? ETUnitRange.ANY_VALUE,
                    units?.MinValue ?? 0, units?.MaxValue ?? 0);
                error = unitError == ETUnitError.NO_UNIT_ERROR ? null : ErrorText(unitError, units);
                return value;
            }

            public bool IsSameProperty(IXRARIXPropertyInfo otherProp) => otherProp != null && otherProp.ID == ID && otherProp.PropertyType == PropertyType;

            public void ShowDialog() => mOwner.ShowDialog(ID);

            public string DisplayBoolean() => mOwner.DisplayValue(ID, false);

            public object GetValue() => mOwner.DisplayValue(ID, false);

            public object GetRawValue() => mProperty.GetValue(mOwner);

            public void SetValue(object value)
            {
                mProperty.SetValue(mOwner, value);
                mOwner.OnPropertyChanged(ID);
            }

            private string ErrorText(ETUnitError error, UnitsAttribute units)
            {
                switch (error)
                {
                    case ETUnitError.NOT_A_NUMBER_ERROR:
                        return "Not a number";
                    case ETUnitError.UNKNOWN_UNIT_ERROR:
                        return "Unknown unit";
                    case ETUnitError.NEGATIVE_VALUE_ERROR:
                        return "The value must not be negative";
                    case ETUnitError.ZERO_VALUE_ERROR:
                        return "The value must not be zero";
                    case ETUnitError.NOT_POSITIVE_VALUE_ERROR:
                        return "The value must be greater than zero";
                    default:
                        return string.Format("The value must be between {0} and {1}",
                            Unit.show(units.Unit, units.MinValue), Unit.show(units.Unit, units.MaxValue));
                }
            }
        }
    }
}
