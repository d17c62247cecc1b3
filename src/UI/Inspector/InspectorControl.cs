using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// A property grid for an <see cref="Inspector"/>: its visible rows in collapsible categories,
    /// each with its display name and an editor (a text box read in the row's units or as an
    /// integer, a drop-down for an enum, a string choice or a yes/no value, a button for a
    /// dialog). Read-only rows are text; a UIObject value gives its own rows beneath, and a
    /// dictionary gives a row per key. Text that is refused stays in its box and is listed in
    /// <see cref="ErrorList"/>. After an edit the values are read again, and the rows are laid
    /// out again when which rows are shown has changed.
    /// </summary>
    public class InspectorControl : UserControl
    {
        private static readonly Brush mHeaderBrush = new SolidColorBrush(Color.FromRgb(0xDC, 0xE6, 0xF2));
        private static readonly Brush mErrorBrush = Brushes.Red;

        private readonly StackPanel mPanel = new StackPanel();
        private readonly List<string> mErrors = new List<string>();
        private readonly List<Line> mLines = new List<Line>();
        private readonly Dictionary<string, bool> mExpanded = new Dictionary<string, bool>();
        private Inspector mInspector;
        private List<IXRARIXPropertyInfo> mItems = new List<IXRARIXPropertyInfo>();
        private string mLayout;
        private double mNameWidth = 140;
        private bool mUpdating;

        /// <summary>
        /// The colours every grid is drawn with.
        /// </summary>
        public static ETColorTheme ProgramDefaultColorTheme { get; set; } = ETColorTheme.Default;

        public InspectorControl()
        {
            Content = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = mPanel };
        }

        /// <summary>
        /// What the grid shows; setting it builds the rows.
        /// </summary>
        public Inspector Inspector
        {
            get { return mInspector; }
            set
            {
                if (mInspector != null && mInspector.Control == this)
                    mInspector.Control = null;
                mInspector = value;
                if (mInspector != null)
                    mInspector.Control = this;
                mExpanded.Clear();
                Rebuild();
            }
        }

        /// <summary>
        /// The width of the name column.
        /// </summary>
        public double NameWidth
        {
            get { return mNameWidth; }
            set
            {
                mNameWidth = value;
                foreach (var line in mLines)
                    line.Label.Width = Math.Max(0, mNameWidth - line.Indent);
            }
        }

        /// <summary>
        /// One message per text that is refused ("Name: reason"), empty when every text is
        /// accepted.
        /// </summary>
        public List<string> ErrorList => mErrors;

        /// <summary>
        /// Asks the inspector for its rows and lays them out.
        /// </summary>
        internal void Rebuild()
        {
            mItems = mInspector?.Items() ?? new List<IXRARIXPropertyInfo>();
            Layout(Entries());
        }

        /// <summary>
        /// Reads the values again (of one row, or of all with a null ID); lays the rows out again
        /// when which rows are shown has changed.
        /// </summary>
        internal void RefreshRows(string propertyID)
        {
            var entries = Entries();
            if (LayoutKey(entries) != mLayout)
            {
                Layout(entries);
                return;
            }
            for (int i = 0; i < mLines.Count; i++)
            {
                if (propertyID == null || mLines[i].Row.ID == propertyID)
                {
                    mLines[i].Row = entries[i].Row;
                    Show(mLines[i]);
                }
            }
            UpdateErrors();
        }

        #region Rows

        /// <summary>
        /// A row as laid out: the row, its category, how deep it sits under UIObject values and
        /// the objects it belongs to (for a dictionary's entries and a bool's texts).
        /// </summary>
        private class Entry
        {
            public IXRARIXPropertyInfo Row;
            public string Category;
            public int Depth;
            public IReadOnlyList<UIObject> Owners;
            public bool IsHeader;
        }

        /// <summary>
        /// The visible rows in order, a UIObject value followed by its rows and a dictionary
        /// replaced by a row per key.
        /// </summary>
        private List<Entry> Entries()
        {
            var entries = new List<Entry>();
            var owners = mInspector?.InspectedObjects.ToList() ?? new List<UIObject>();
            foreach (var row in mItems)
                AddEntries(entries, row, row.Category, 0, owners);
            return entries;
        }

        private void AddEntries(List<Entry> entries, IXRARIXPropertyInfo row, string category, int depth, IReadOnlyList<UIObject> owners)
        {
            if (!row.IsVisible)
                return;

            var values = (row is IXRARIXPropertyInfoCollection collection ? collection.Rows : new[] { row }).Select(r => r.GetRawValue()).ToList();
            if (values.All(v => v is UIObject))
            {
                // The objects' value is itself an object of rows: a heading, then its rows.
                entries.Add(new Entry { Row = row, Category = category, Depth = depth, Owners = owners, IsHeader = true });
                var nested = values.Cast<UIObject>().ToList();
                foreach (var nestedRow in Inspector.CommonRows(nested, null, () => mInspector.OnObjectsModified()))
                    AddEntries(entries, nestedRow, category, depth + 1, nested);
                return;
            }

            var rowOwners = owners.Where(o => o.BrowsableProperties().Any(r => r.ID == row.ID)).ToList();
            if (values.All(v => v is IDictionary) && rowOwners.Count > 0 && !row.IsDialogControl)
            {
                var first = (IDictionary)values[0];
                var valueType = first.GetType().IsGenericType ? first.GetType().GetGenericArguments().Last() : typeof(object);
                foreach (DictionaryEntry pair in first)
                {
                    string key = pair.Key.ToString();
                    var entryValues = values.Cast<IDictionary>().Select(d => d.Contains(pair.Key) ? d[pair.Key] : null).ToList();
                    var dynamicRow = new DynamicEntryRow(row, key, valueType, entryValues, rowOwners, () => mInspector.OnObjectsModified());
                    entries.Add(new Entry { Row = dynamicRow, Category = category, Depth = depth, Owners = rowOwners });
                }
                return;
            }

            entries.Add(new Entry { Row = row, Category = category, Depth = depth, Owners = rowOwners });
        }

        /// <summary>
        /// What the layout depends on: the categories, the rows and their editors, and the
        /// choices of the drop-downs.
        /// </summary>
        private static string LayoutKey(List<Entry> entries)
            => string.Join("\n", entries.Select(e => string.Join("|", e.Category, e.Depth, e.Row.ID, e.Row.DisplayName, e.IsHeader, Kind(e.Row),
                   string.Join(";", Choices(e) ?? Enumerable.Empty<string>()))));

        private enum EditorKind { Header, Dialog, ReadOnly, Boolean, Choice, Integer, Number, Text }

        private static EditorKind Kind(IXRARIXPropertyInfo row)
        {
            var type = Nullable.GetUnderlyingType(row.PropertyType) ?? row.PropertyType;
            if (row.IsDialogControl)
                return EditorKind.Dialog;
            if (row.IsPropertyReadOnly)
                return EditorKind.ReadOnly;
            if (type == typeof(bool))
                return EditorKind.Boolean;
            if (typeof(Enum).IsAssignableFrom(type) || row.IsStringComboBox || row.StringDropDownOptions != null)
                return EditorKind.Choice;
            if (type == typeof(int))
                return EditorKind.Integer;
            if (row.HasUnits || type == typeof(double))
                return EditorKind.Number;
            if (type == typeof(string))
                return EditorKind.Text;
            return EditorKind.ReadOnly;
        }

        /// <summary>
        /// The texts of a drop-down: a bool's two words, an enum's display names or a string
        /// row's options; null for any other row.
        /// </summary>
        private static IReadOnlyList<string> Choices(Entry entry)
        {
            if (entry.IsHeader)
                return null;
            var row = entry.Row;
            switch (Kind(row))
            {
                case EditorKind.Boolean:
                    var words = entry.Owners.Select(o => o.GetType().GetProperty(row.ID)?.GetCustomAttribute<BooleanTextAttribute>())
                        .FirstOrDefault(a => a != null);
                    return words == null ? new[] { "Yes", "No" } : new[] { words.TrueText, words.FalseText };
                case EditorKind.Choice:
                    return row.DropDownOptions?.Keys.ToList() ?? row.StringDropDownOptions ?? new List<string>();
                default:
                    return null;
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// A laid-out row: its entry, the name label, the editor and the error its text has.
        /// </summary>
        private class Line
        {
            public IXRARIXPropertyInfo Row;
            public Entry Entry;
            public TextBlock Label;
            public FrameworkElement Editor;
            public double Indent;
            public string Error;
        }

        private void Layout(List<Entry> entries)
        {
            // A text box losing the focus as it is taken away must not commit.
            mUpdating = true;
            mPanel.Children.Clear();
            mUpdating = false;
            mLines.Clear();
            mLayout = LayoutKey(entries);

            var names = entries.Select(e => e.Category).Distinct().ToList();
            var order = mInspector?.CategoryOrder(names) ?? names;
            foreach (var category in names.OrderBy(c => order.Contains(c) ? order.IndexOf(c) : order.Count + names.IndexOf(c)))
            {
                var rows = new StackPanel();
                foreach (var entry in entries.Where(e => e.Category == category))
                    rows.Children.Add(LayoutLine(entry));

                var header = new TextBlock { Text = category, FontWeight = FontWeights.Bold, Padding = new Thickness(2) };
                var expander = new Expander { Header = header, Content = rows, IsExpanded = IsExpanded(category), Margin = new Thickness(0, 1, 0, 1) };
                if (ProgramDefaultColorTheme == ETColorTheme.VATheme)
                    expander.Background = mHeaderBrush;
                expander.Expanded += (s, e) => mExpanded[category] = true;
                expander.Collapsed += (s, e) => mExpanded[category] = false;
                mPanel.Children.Add(expander);
            }
            UpdateErrors();
        }

        private bool IsExpanded(string category)
        {
            if (!mExpanded.TryGetValue(category, out bool expanded))
                mExpanded[category] = expanded = mInspector?.StartsExpanded(category) ?? true;
            return expanded;
        }

        private FrameworkElement LayoutLine(Entry entry)
        {
            double indent = 12 * entry.Depth;
            var line = new Line { Row = entry.Row, Entry = entry, Indent = indent };
            line.Label = new TextBlock
            {
                Text = entry.Row.DisplayName, Width = Math.Max(0, mNameWidth - indent), TextTrimming = TextTrimming.CharacterEllipsis,
                VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(indent + 4, 0, 4, 0),
                FontStyle = entry.IsHeader ? FontStyles.Italic : FontStyles.Normal
            };
            line.Editor = entry.IsHeader ? new TextBlock() : MakeEditor(line);
            mLines.Add(line);
            Show(line);

            var panel = new DockPanel { Margin = new Thickness(0, 1, 2, 1), Background = Brushes.Transparent };
            if (!string.IsNullOrEmpty(entry.Row.Description))
                panel.ToolTip = entry.Row.Description;
            DockPanel.SetDock(line.Label, Dock.Left);
            panel.Children.Add(line.Label);
            if (Kind(entry.Row) == EditorKind.Number && !entry.IsHeader && !string.IsNullOrEmpty(entry.Row.UnitLabel))
            {
                var unit = new TextBlock { Text = entry.Row.UnitLabel, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 0, 0) };
                DockPanel.SetDock(unit, Dock.Right);
                panel.Children.Add(unit);
            }
            panel.Children.Add(line.Editor);
            return panel;
        }

        private FrameworkElement MakeEditor(Line line)
        {
            switch (Kind(line.Row))
            {
                case EditorKind.Dialog:
                    var button = new Button { HorizontalContentAlignment = HorizontalAlignment.Left };
                    button.Click += (s, e) => Edit(line, () => line.Row.ShowDialog());
                    return button;
                case EditorKind.Boolean:
                case EditorKind.Choice:
                    var box = new ComboBox();
                    box.SelectionChanged += (s, e) => Choose(line, box.SelectedItem as string);
                    return box;
                case EditorKind.Integer:
                case EditorKind.Number:
                case EditorKind.Text:
                    var text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
                    text.KeyDown += (s, e) =>
                    {
                        if (e.Key == Key.Enter)
                            Commit(line, text);
                    };
                    text.LostKeyboardFocus += (s, e) => Commit(line, text);
                    return text;
                default:
                    return new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
            }
        }

        /// <summary>
        /// Puts the row's current value in its editor and forgets a refused text.
        /// </summary>
        private void Show(Line line)
        {
            mUpdating = true;
            try
            {
                line.Error = null;
                var row = line.Row;
                string shown;
                if (line.Entry.IsHeader)
                    shown = string.Empty;
                else if (Kind(row) == EditorKind.Boolean)
                    shown = row.GetRawValue() is bool flag ? Choices(line.Entry)[flag ? 0 : 1] : string.Empty;
                else if ((Nullable.GetUnderlyingType(row.PropertyType) ?? row.PropertyType) == typeof(bool))
                    shown = row.DisplayBoolean();
                else
                    shown = Text(row.GetValue());
                switch (line.Editor)
                {
                    case Button button:
                        button.Content = string.IsNullOrEmpty(shown) ? "…" : shown + " …";
                        break;
                    case ComboBox box:
                        box.ItemsSource = Choices(line.Entry);
                        box.SelectedItem = shown;
                        break;
                    case TextBox text:
                        text.Text = shown;
                        text.ClearValue(Control.BorderBrushProperty);
                        text.ToolTip = null;
                        break;
                    case TextBlock block:
                        block.Text = shown;
                        break;
                }
            }
            finally
            {
                mUpdating = false;
            }
        }

        private static string Text(object value)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case Enum item:
                    return item.GetNiceName();
                default:
                    return value.ToString();
            }
        }

        #endregion

        #region Edits

        private void Choose(Line line, string choice)
        {
            if (mUpdating || choice == null)
                return;
            var row = line.Row;
            if (Kind(row) == EditorKind.Boolean)
            {
                var words = Choices(line.Entry);
                Edit(line, () => row.SetValue(choice == words[0]));
            }
            else if (row.DropDownOptions != null && row.DropDownOptions.TryGetValue(choice, out Enum value))
                Edit(line, () => row.SetValue(value));
            else
                Edit(line, () => row.SetValue(choice));
        }

        /// <summary>
        /// Reads a typed text: unchanged text is left alone, refused text is marked and listed,
        /// accepted text is set.
        /// </summary>
        private void Commit(Line line, TextBox box)
        {
            if (mUpdating || line.Editor != box || !mLines.Contains(line))
                return;
            var row = line.Row;
            string shown = Text(row.GetValue());
            if (box.Text == shown && line.Error == null)
                return;

            object value = null;
            string error = null;
            switch (Kind(row))
            {
                case EditorKind.Integer:
                    value = ParseInteger(box.Text, row.IntRange, out error);
                    break;
                case EditorKind.Number:
                    value = row.Parse(box.Text, out error);
                    break;
                default:
                    value = box.Text;
                    break;
            }

            if (!string.IsNullOrEmpty(error))
            {
                line.Error = error;
                box.BorderBrush = mErrorBrush;
                box.ToolTip = error;
                UpdateErrors();
                return;
            }
            Edit(line, () => row.SetValue(value));
        }

        private static int ParseInteger(string text, IntValueRange range, out string error)
        {
            error = null;
            if (!int.TryParse(text.Trim(), out int value))
            {
                error = "Not a whole number";
                return 0;
            }
            if (range != null && value > range.Maximum)
                error = string.Format("The value must not be greater than {0}", range.Maximum);
            else if (range != null && value < range.Minimum)
                error = string.Format("The value must not be less than {0}", range.Minimum);
            return value;
        }

        /// <summary>
        /// Makes an edit (the row tells its inspector), then reads every value again.
        /// </summary>
        private void Edit(Line line, Action edit)
        {
            line.Error = null;
            edit();
            if (mInspector != null)
                mInspector.Refresh();
            else
                RefreshRows(null);
        }

        private void UpdateErrors()
        {
            mErrors.Clear();
            mErrors.AddRange(mLines.Where(l => l.Error != null).Select(l => l.Row.DisplayName + ": " + l.Error));
        }

        #endregion

        /// <summary>
        /// A row for one entry of a dictionary property: its key is the name, and an edit is
        /// handed to the objects' SetDynamicValue.
        /// </summary>
        private class DynamicEntryRow : IXRARIXPropertyInfo
        {
            private readonly IXRARIXPropertyInfo mParent;
            private readonly string mKey;
            private readonly Type mValueType;
            private readonly List<object> mValues;
            private readonly IReadOnlyList<UIObject> mOwners;
            private readonly Action mOnModified;

            public DynamicEntryRow(IXRARIXPropertyInfo parent, string key, Type valueType, List<object> values, IReadOnlyList<UIObject> owners, Action onModified)
            {
                mParent = parent;
                mKey = key;
                mValueType = valueType;
                mValues = values;
                mOwners = owners;
                mOnModified = onModified;
            }

            public string ID => mParent.ID;

            public Type PropertyType => mValueType;

            public string DisplayName => mKey;

            public string Description => mParent.Description;

            public string Category => mParent.Category;

            public bool IsVisible => true;

            public bool IsPropertyReadOnly => mParent.IsPropertyReadOnly;

            public bool IsDialogControl => false;

            public bool IsStringComboBox => mParent.IsStringComboBox;

            public bool HasUnits => mParent.HasUnits && mValueType == typeof(double);

            public string UnitLabel => mParent.UnitLabel;

            public IntValueRange IntRange => mParent.IntRange;

            public IReadOnlyDictionary<string, Enum> DropDownOptions => null;

            public IReadOnlyList<string> StringDropDownOptions => mParent.StringDropDownOptions;

            public double Parse(string text, out string error) => mParent.Parse(text, out error);

            public bool IsSameProperty(IXRARIXPropertyInfo otherProp) => otherProp is DynamicEntryRow other && other.ID == ID && other.mKey == mKey;

            public void ShowDialog() => mParent.ShowDialog();

            public string DisplayBoolean() => Text(GetValue());

            /// <summary>
            /// A number in the property's unit; blank when the objects differ.
            /// </summary>
            public object GetValue()
            {
                object value = GetRawValue();
                if (value is double number)
                {
                    var units = mOwners[0].UnitsAttribute(ID);
                    return Unit.show(units?.Unit ?? ETUnit.UNITLESS_UNIT, number, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
                }
                return value;
            }

            public object GetRawValue() => mValues.All(v => Equals(v, mValues[0])) ? mValues[0] : null;

            public void SetValue(object value)
            {
                foreach (var owner in mOwners)
                    owner.SetDynamicValue(ID, mKey, value);
                mOnModified();
            }
        }
    }
}
