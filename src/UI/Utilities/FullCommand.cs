using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// A routed UI command that also carries the long description its ribbon button shows as a
    /// tool tip, and can run itself from a key press an element saw first (for views that handle
    /// keys before they reach the window's input bindings).
    /// </summary>
    public class FullCommand : RoutedUICommand
    {
        /// <summary>
        /// A command named <paramref name="name"/>, shown as <paramref name="text"/>, described by
        /// <paramref name="toolTipDescription"/> and run by any of <paramref name="gestures"/>.
        /// </summary>
        public FullCommand(string text, string name, Type ownerType, string toolTipDescription, params InputGesture[] gestures)
            : base(text, name, ownerType, new InputGestureCollection(gestures))
        {
            ToolTipDescription = toolTipDescription;
        }

        /// <summary>
        /// The long description shown in the command's tool tip.
        /// </summary>
        public string ToolTipDescription { get; }

        /// <summary>
        /// The command's first key gesture as text (e.g. "Ctrl+Home"), or "" when it has none.
        /// </summary>
        public string GestureText => InputGestures.OfType<KeyGesture>().Select(g => g.GetDisplayStringForCulture(System.Globalization.CultureInfo.CurrentUICulture)).FirstOrDefault() ?? "";

        /// <summary>
        /// When the key press matches one of the command's gestures and the command can run on
        /// <paramref name="target"/>, runs it there and marks the key handled. Returns whether it ran.
        /// </summary>
        public bool HandleIf(UIElement target, KeyEventArgs e)
        {
            if (e.Handled)
                return false;
            if (!InputGestures.OfType<InputGesture>().Any(g => g.Matches(target, e)))
                return false;
            if (!CanExecute(null, target))
                return false;
            Execute(null, target);
            e.Handled = true;
            return true;
        }
    }
}
