using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// One grid row standing for the same property of several objects: it shows the common value
    /// (blank where the objects differ), sets an edit on every object and then tells its
    /// inspector, and opens a dialog through the inspector.
    /// </summary>
    public class IXRARIXPropertyInfoCollection : IXRARIXPropertyInfo
    {
        private readonly Action<string> mShowDialog;
        private readonly Action mOnModified;
        private readonly List<IXRARIXPropertyInfo> mRows;

        /// <param name="showDialog">Opens the dialog of a dialog row, given its ID; null lets
        /// each row open its own.</param>
        /// <param name="onModified">Called after an edit has been set on every row; may be null.</param>
        /// <param name="rows">The rows, one per object; at least one.</param>
        public IXRARIXPropertyInfoCollection(Action<string> showDialog, Action onModified, IEnumerable<IXRARIXPropertyInfo> rows)
        {
            mShowDialog = showDialog;
            mOnModified = onModified;
            mRows = rows.ToList();
            Core.Utility.Debugging.AssertCondition(mRows.Count > 0, "a row collection needs a row");
        }

        /// <summary>
        /// The rows this one stands for, one per object.
        /// </summary>
        public IReadOnlyList<IXRARIXPropertyInfo> Rows => mRows;

        private IXRARIXPropertyInfo First => mRows[0];

        public string ID => First.ID;

        public Type PropertyType => First.PropertyType;

        public string DisplayName => First.DisplayName;

        public string Description => First.Description;

        public string Category => First.Category;

        /// <summary>
        /// Shown only when every object shows it.
        /// </summary>
        public bool IsVisible => mRows.All(r => r.IsVisible);

        /// <summary>
        /// Read-only when any object has it read-only.
        /// </summary>
        public bool IsPropertyReadOnly => mRows.Any(r => r.IsPropertyReadOnly);

        public bool IsDialogControl => First.IsDialogControl;

        public bool IsStringComboBox => First.IsStringComboBox;

        public bool HasUnits => First.HasUnits;

        public string UnitLabel => First.UnitLabel;

        public IntValueRange IntRange => First.IntRange;

        public IReadOnlyDictionary<string, Enum> DropDownOptions => First.DropDownOptions;

        public IReadOnlyList<string> StringDropDownOptions => First.StringDropDownOptions;

        public double Parse(string text, out string error) => First.Parse(text, out error);

        public bool IsSameProperty(IXRARIXPropertyInfo otherProp)
            => First.IsSameProperty(otherProp is IXRARIXPropertyInfoCollection other ? other.First : otherProp);

        public void ShowDialog()
        {
            if (mShowDialog != null)
                mShowDialog(ID);
            else
                mRows.ForEach(r => r.ShowDialog());
        }

        /// <summary>
        /// The common text; empty when the objects differ.
        /// </summary>
        public string DisplayBoolean()
        {
            string text = First.DisplayBoolean();
            return mRows.All(r => r.DisplayBoolean() == text) ? text : string.Empty;
        }

        /// <summary>
        /// The common shown value; null (a blank) when the objects differ.
        /// </summary>
        public object GetValue()
        {
            object value = First.GetValue();
            return mRows.All(r => Equals(r.GetValue(), value)) ? value : null;
        }

        /// <summary>
        /// The common value; null when the objects differ.
        /// </summary>
        public object GetRawValue()
        {
            object value = First.GetRawValue();
            return mRows.All(r => Equals(r.GetRawValue(), value)) ? value : null;
        }

        public void SetValue(object value)
        {
            mRows.ForEach(r => r.SetValue(value));
            mOnModified?.Invoke();
        }
    }
}
