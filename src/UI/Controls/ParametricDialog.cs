using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Inspector;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// Lets the user edit the dimensions of a parametric (cold-formed) shape.
    /// </summary>
    public static class ParametricDialog
    {
        /// <summary>
        /// Edits the given shape (the caller hands a copy) in a property grid; with no shape the user
        /// first picks the kind. Returns the edited shape, or null when the dialog is cancelled.
        /// </summary>
        public static BaseParametricShape ShowShapeDialog(BaseParametricShape shape)
        {
            var grid = new InspectorControl { Height = 260 };
            var panel = new DockPanel();
            BaseParametricShape current = shape;
            if (shape == null)
            {
                // Every parametric kind the library has, each made with its default dimensions.
                var kinds = typeof(BaseParametricShape).Assembly.GetTypes()
                    .Where(t => t.IsSubclassOf(typeof(BaseParametricShape)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    .OrderBy(t => t.Name)
                    .Select(t => (BaseParametricShape)Activator.CreateInstance(t))
                    .ToList();
                var combo = new ComboBox { ItemsSource = kinds, DisplayMemberPath = nameof(BaseParametricShape.Name), Margin = new Thickness(0, 0, 0, 8) };
                combo.SelectionChanged += (s, e) =>
                {
                    current = (BaseParametricShape)combo.SelectedItem;
                    grid.Inspector = current == null ? null : new SingleInspector(current);
                };
                DockPanel.SetDock(combo, Dock.Top);
                panel.Children.Add(combo);
                combo.SelectedIndex = kinds.Count > 0 ? 0 : -1;
            }
            else
            {
                grid.Inspector = new SingleInspector(shape);
            }
            panel.Children.Add(grid);

            // A dimension the grid refused keeps the dialog open.
            var window = SimpleDialog.Create("Parametric Shape", panel, 380, () => current != null && grid.ErrorList.Count == 0);
            return window.ShowDialog() == true ? current : null;
        }
    }
}
