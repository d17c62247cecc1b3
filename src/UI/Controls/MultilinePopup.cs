using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// A popup below an element with a multi-line text box for editing a longer text (such as the
    /// project notes). It opens at once; when it closes the owner's handler reads <see cref="Text"/>.
    /// </summary>
    public class MultilinePopup : Popup
    {
        private readonly TextBox mTextBox;

        /// <param name="target">The element the popup opens below (and as wide as, at least <paramref name="size"/>).</param>
        /// <param name="size">The smallest size of the text box.</param>
        /// <param name="text">The text to edit.</param>
        /// <param name="closed">Called when the popup closes (click outside or Escape).</param>
        public MultilinePopup(FrameworkElement target, Size size, string text, EventHandler closed)
        {
            mTextBox = new TextBox
            {
                Text = text ?? string.Empty,
                AcceptsReturn = true,
                AcceptsTab = true,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                MinWidth = size.Width,
                MinHeight = size.Height,
                Width = Math.Max(size.Width, target?.ActualWidth ?? 0),
                Height = Math.Max(size.Height * 4, size.Height)
            };
            mTextBox.KeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                    IsOpen = false;
            };
            Child = new Border { BorderThickness = new Thickness(1), BorderBrush = System.Windows.SystemColors.ActiveBorderBrush, Child = mTextBox };
            PlacementTarget = target;
            Placement = PlacementMode.Bottom;
            StaysOpen = false;
            if (closed != null)
                Closed += closed;
            IsOpen = true;
            mTextBox.Focus();
        }

        /// <summary>
        /// The text as the user left it.
        /// </summary>
        public string Text => mTextBox.Text;
    }
}
