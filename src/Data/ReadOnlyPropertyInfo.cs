using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data
{
    /// <summary>
    /// A grid row that only shows a text its owner keeps up to date, such as a total over the
    /// selected objects.
    /// </summary>
    public class ReadOnlyPropertyInfo : IXRARIXPropertyInfo
    {
        private string mValue;

        public ReadOnlyPropertyInfo(string id, string displayName, string description, string category, string value)
        {
            ID = id;
            DisplayName = displayName;
            Description = description;
            Category = category;
            mValue = value;
        }

        /// <summary>
        /// Replaces the text shown.
        /// </summary>
        public void UpdateValue(string value)
        {
            mValue = value;
        }

        public string ID { get; }

        public Type PropertyType => typeof(string);

        public string DisplayName { get; }

        public string Description { get; }

        public string Category { get; }

        public bool IsVisible { get; set; } = true;

        public bool IsPropertyReadOnly => true;

        public bool IsDialogControl => false;

        public bool IsStringComboBox => false;

        public bool HasUnits => false;

        public string UnitLabel => null;

        public IntValueRange IntRange => IntValueRange.Default;

        public IReadOnlyDictionary<string, Enum> DropDownOptions => null;

        public IReadOnlyList<string> StringDropDownOptions => null;

        /// <summary>
        /// The row cannot be edited, so no text is accepted.
        /// </summary>
        public double Parse(string text, out string error)
        {
            error = DisplayName + " is read-only";
            return 0;
        }

        public bool IsSameProperty(IXRARIXPropertyInfo otherProp) => otherProp is ReadOnlyPropertyInfo other && other.ID == ID;

        /// <summary>
        /// A read-only row has no dialog; asking for one does nothing.
        /// </summary>
        public void ShowDialog()
        {
            Core.Utility.Debugging.AssertCondition(false, "a read-only row has no dialog");
        }

        public string DisplayBoolean() => mValue;

        public object GetValue() => mValue;

        public object GetRawValue() => mValue;

        /// <summary>
        /// The grid never sets a read-only row; the text is changed with <see cref="UpdateValue"/>.
        /// </summary>
        public void SetValue(object value)
        {
            Core.Utility.Debugging.AssertCondition(false, "a read-only row is not set");
        }
    }
}
