using System;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data.Shapes;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Inspector;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// Lets the user describe a custom section ("blob") by its name, area and depth.
    /// </summary>
    public static class BlobDialog
    {
        /// <summary>
        /// Edits a copy of the given section (a new "Custom" one when null) in a property grid.
        /// OK is refused while <paramref name="nameIsValid"/> rejects the name. Returns the blob, or
        /// null when the dialog is cancelled.
        /// </summary>
        public static ProjectBlob ShowDialog(ISection blob, Func<string, bool> nameIsValid)
        {
            var edited = blob == null ? new ProjectBlob("Custom", 1, 1) : new ProjectBlob(blob);
            var grid = new InspectorControl { Height = 120, Inspector = new SingleInspector(edited) };
            var message = new TextBlock { Foreground = System.Windows.Media.Brushes.Red, TextWrapping = TextWrapping.Wrap };
            var panel = new StackPanel();
            panel.Children.Add(grid);
            panel.Children.Add(message);

            Func<bool> canAccept = () =>
            {
                if (string.IsNullOrWhiteSpace(edited.Name))
                    message.Text = "Please enter a name for the section.";
                else if (nameIsValid != null && !nameIsValid(edited.Name))
                    message.Text = $"The name \"{edited.Name}\" is already used by another section.";
                else if (grid.ErrorList.Count > 0)
                    message.Text = grid.ErrorList[0];
                else
                    return true;
                return false;
            };
            var window = SimpleDialog.Create("Custom Section", panel, 340, canAccept);
            return window.ShowDialog() == true ? edited : null;
        }
    }
}
