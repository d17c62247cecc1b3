using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// A property grid for an <see cref="Inspector"/>: the visible rows of its first object by
    /// category, each with its display name and an editor (a text box read in the row's units, a
    /// drop-down for an enum or a string choice, a check box, a button for a dialog). Read-only
    /// rows are text, a dictionary gives a row per key and a UIObject property gives its own rows.
    /// An edit is set on every inspected object, the inspector is told, and the grid is built
    /// again, since rows may come or go.
    /// </summary>
    public class InspectorControl : UserControl
    {
        private readonly StackPanel mRows = new StackPanel();
        private Inspector mInspector;
        private double mNameWidth = 120;

        public InspectorControl()
        {
            Content = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = mRows };
        }

        public Inspector Inspector
        {
            get { return mInspector; }
            set { mInspector = value; Rebuild(); }
        }

        /// <summary>
        /// The width of the name column.
        /// </summary>
        public double NameWidth
        {
            get { return mNameWidth; }
            set { mNameWidth = value; Rebuild(); }
        }

        private void Rebuild()
        {
            mRows.Children.Clear();
            var objects = mInspector?.InspectedObjects.ToList();
            if (objects != null && objects.Count > 0 && objects.All(o => o != null))
                AddRows(objects, 0);
        }

        private void AddRows(IReadOnlyList<UIObject> objects, double indent)
        {
            var first = objects[0];
            var categories = first.BrowsableProperties().Where(p => p.IsVisible).GroupBy(p => p.Category).ToList();
            var order = mInspector.CategoryOrder(categories.Select(c => c.Key));
            foreach (var category in categories.OrderBy(c => order.Contains(c.Key) ? order.IndexOf(c.Key) : order.Count))
            {
                mRows.Children.Add(new TextBlock { Text = category.Key, FontWeight = FontWeights.Bold, Margin = new Thickness(indent, 6, 0, 2) });
                foreach (var row in category)
                {
                    object value = row.GetRawValue();
                    var nested = objects.Select(o => RowOf(o, row.ID).GetRawValue() as UIObject).ToList();
                    if (value is UIObject && nested.All(n => n != null))
                    {
                        mRows.Children.Add(new TextBlock { Text = row.DisplayName, Margin = new Thickness(indent + 8, 2, 0, 2) });
                        AddRows(nested, indent + 16);
                    }
                    else if (value is IEnumerable<KeyValuePair<string, double>> entries)
                    {
                        var units = first.UnitsAttribute(row.ID);
                        foreach (var entry in entries)
                        {
                            string key = entry.Key;
                            AddRow(key, row.Description, indent, TextEditor(Unit.show(units?.Unit ?? ETUnit.UNITLESS_UNIT, entry.Value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT),
                                text => TryParseNumber(units, text, out double number) && Edit(objects, o => o.SetDynamicValue(row.ID, key, number))));
                        }
                    }
                    else
                    {
                        AddRow(row.DisplayName, row.Description, indent, Editor(objects, row));
                    }
                }
            }
        }

        private void AddRow(string name, string description, double indent, FrameworkElement editor)
        {
            var line = new DockPanel { Margin = new Thickness(indent + 8, 1, 0, 1), ToolTip = string.IsNullOrEmpty(description) ? null : description };
            var label = new TextBlock { Text = name, Width = Math.Max(0, mNameWidth - indent), VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(label, Dock.Left);
            line.Children.Add(label);
            line.Children.Add(editor);
            mRows.Children.Add(line);
        }

        private FrameworkElement Editor(IReadOnlyList<UIObject> objects, IXRARIXPropertyInfo row)
        {
            var first = objects[0];
            var property = first.GetType().GetProperty(row.ID);
            if (property?.GetCustomAttribute<DialogControlAttribute>() != null)
            {
                var button = new Button { Content = first.DisplayValue(row.ID, true), HorizontalContentAlignment = HorizontalAlignment.Left };
                button.Click += (s, e) => Edit(objects, o => o.ShowDialog(row.ID));
                return button;
            }
            if (row.IsPropertyReadOnly)
                return new TextBlock { Text = first.DisplayValue(row.ID, true), VerticalAlignment = VerticalAlignment.Center };

            var type = Nullable.GetUnderlyingType(row.PropertyType) ?? row.PropertyType;
            if (type == typeof(bool))
            {
                var box = new CheckBox { IsChecked = row.GetRawValue() as bool?, VerticalAlignment = VerticalAlignment.Center };
                box.Click += (s, e) => Edit(objects, o => RowOf(o, row.ID).SetValue(box.IsChecked == true));
                return box;
            }
            if (type.IsEnum)
            {
                var map = first.EnumConverter(row.ID) ?? Enum.GetValues(type).Cast<Enum>().ToDictionary(v => v.GetNiceName(), v => v);
                return Choice(map.Keys, first.DisplayValue(row.ID, false), key => Edit(objects, o => RowOf(o, row.ID).SetValue(map[key])));
            }
            var options = first.StringDropDownOptions(row.ID);
            if (options != null)
                return Choice(options, row.GetRawValue() as string, key => Edit(objects, o => RowOf(o, row.ID).SetValue(key)));

            return TextEditor(first.DisplayValue(row.ID, false), text => TryParse(first, row, property, text, out object value)
                && Edit(objects, o => RowOf(o, row.ID).SetValue(value)));
        }

        private static ComboBox Choice(IEnumerable<string> keys, string selected, Action<string> choose)
        {
            var box = new ComboBox { ItemsSource = keys.ToList(), SelectedItem = selected };
            box.SelectionChanged += (s, e) =>
            {
                if (box.SelectedItem is string key && key != selected)
                    choose(key);
            };
            return box;
        }

        /// <summary>
        /// A text box that hands its text on when Enter is pressed or it loses the focus; text
        /// that is refused is put back as it was.
        /// </summary>
        private static TextBox TextEditor(string text, Func<string, bool> commit)
        {
            var box = new TextBox { Text = text };
            void Commit()
            {
                if (box.Text != text && !commit(box.Text))
                    box.Text = text;
            }
            box.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                    Commit();
            };
            box.LostKeyboardFocus += (s, e) => Commit();
            return box;
        }

        private bool Edit(IReadOnlyList<UIObject> objects, Action<UIObject> edit)
        {
            foreach (var o in objects)
                edit(o);
            mInspector.OnObjectsModified();
            Dispatcher.BeginInvoke(new Action(Rebuild));
            return true;
        }

        private static IXRARIXPropertyInfo RowOf(UIObject obj, string id) => obj.BrowsableProperties().First(p => p.ID == id);

        private static bool TryParse(UIObject obj, IXRARIXPropertyInfo row, PropertyInfo property, string text, out object value)
        {
            var type = Nullable.GetUnderlyingType(row.PropertyType) ?? row.PropertyType;
            value = null;
            if (type == typeof(string))
            {
                value = text;
                return true;
            }
            if (type == typeof(int))
            {
                var range = property?.GetCustomAttribute<IntValueRange>();
                bool ok = int.TryParse(text, out int number) && (range == null || (number >= range.Minimum && number <= range.Maximum));
                value = number;
                return ok;
            }
            if (type == typeof(double) && TryParseNumber(obj.UnitsAttribute(row.ID), text, out double real))
            {
                value = real;
                return true;
            }
            return false;
        }

        private static bool TryParseNumber(UnitsAttribute units, string text, out double number)
        {
            var error = ETUnitError.NO_UNIT_ERROR;
            number = Unit.parse(units?.Unit ?? ETUnit.UNITLESS_UNIT, text, ref error, units?.Range ?? ETUnitRange.ANY_VALUE, units?.MinValue ?? 0, units?.MaxValue ?? 0);
            return error == ETUnitError.NO_UNIT_ERROR;
        }
    }
}
