using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data
{
    /// <summary>
    /// One row of a property grid: a property of an object with its display settings and the
    /// editor it needs (a text box read in units, an integer box, a drop-down of enum values or of
    /// strings, a yes/no choice or a button opening a dialog).
    /// </summary>
    public interface IXRARIXPropertyInfo
    {
        /// <summary>
        /// The property's name, which the object's display methods are asked with.
        /// </summary>
        string ID { get; }

        Type PropertyType { get; }

        string DisplayName { get; }

        string Description { get; }

        string Category { get; }

        bool IsVisible { get; }

        bool IsPropertyReadOnly { get; }

        /// <summary>
        /// True when the value is edited in a dialog that <see cref="ShowDialog"/> opens.
        /// </summary>
        bool IsDialogControl { get; }

        /// <summary>
        /// True when the value is a string picked from <see cref="StringDropDownOptions"/>.
        /// </summary>
        bool IsStringComboBox { get; }

        /// <summary>
        /// True when the value is a number in a unit, read with <see cref="Parse"/>.
        /// </summary>
        bool HasUnits { get; }

        /// <summary>
        /// The name of the unit the value is shown in; null when it has none.
        /// </summary>
        string UnitLabel { get; }

        /// <summary>
        /// The limits of an integer value.
        /// </summary>
        IntValueRange IntRange { get; }

        /// <summary>
        /// The display names of an enum value's choices; null for any other value.
        /// </summary>
        IReadOnlyDictionary<string, Enum> DropDownOptions { get; }

        /// <summary>
        /// The choices of a string picked from a list; null when it has none.
        /// </summary>
        IReadOnlyList<string> StringDropDownOptions { get; }

        /// <summary>
        /// Reads a number typed in the current units into internal units and checks its range;
        /// the error is null when the text is accepted.
        /// </summary>
        double Parse(string text, out string error);

        /// <summary>
        /// True when the other row is the same property, so that the rows of several objects are
        /// shown as one.
        /// </summary>
        bool IsSameProperty(IXRARIXPropertyInfo otherProp);

        /// <summary>
        /// Opens the dialog of a dialog row.
        /// </summary>
        void ShowDialog();

        /// <summary>
        /// The text a bool value is shown with, e.g. "Yes" or "No".
        /// </summary>
        string DisplayBoolean();

        /// <summary>
        /// The value as the grid shows it (numbers in the current units, enums by their display
        /// names).
        /// </summary>
        object GetValue();

        object GetRawValue();

        void SetValue(object value);
    }
}
