using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.UI.Dialogs.Shapes
{
    /// <summary>
    /// Lets the user pick a shape from the shape database, family by family.
    /// </summary>
    public static class ShapeDialog
    {
        /// <summary>
        /// Shows the database's shapes with the given one's family and name selected; returns a copy
        /// of the shape chosen, or null when the dialog is cancelled.
        /// </summary>
        public static DB_Base Show(DB_Base shape)
        {
            var db = ShapeDatabase.DB;
            var families = new ComboBox { ItemsSource = db?.Families.ToList(), Margin = new Thickness(0, 0, 0, 8) };
            var list = new ListBox { DisplayMemberPath = nameof(DB_Base.SectionName), Height = 260 };
            families.SelectionChanged += (s, e) => list.ItemsSource = db?.InFamily((string)families.SelectedItem).ToList();
            families.SelectedItem = shape?.Family ?? db?.Families.FirstOrDefault();
            if (shape != null)
                list.SelectedItem = db?.InFamily(shape.Family).FirstOrDefault(s => s.SectionName == shape.SectionName);

            var panel = new StackPanel();
            panel.Children.Add(families);
            panel.Children.Add(list);
            var window = SimpleDialog.Create("Database Shape", panel, 300, () => list.SelectedItem != null);
            list.MouseDoubleClick += (s, e) => { if (list.SelectedItem != null) window.DialogResult = true; };
            return window.ShowDialog() == true ? ((DB_Base)list.SelectedItem).Clone() : null;
        }
    }
}
