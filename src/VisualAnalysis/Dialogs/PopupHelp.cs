/*
 * Builds a fixed-size help window entirely in code: a wrapping, read-only, monospaced text box
 * fills the window above a single Close button.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// A help text in a read-only, scrolling text box, with a Close button.
  /// </summary>
  public class PopupHelp : Window
  {
    public PopupHelp(Window owner, string title, string text)
    {
      Owner = owner;
      Title = title;
      Width = 520;
      Height = 480;
      ShowInTaskbar = false;
      // With no owner the window centres on the screen instead of on the owner.
      WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

      // A null text shows as an empty box.
      var textBox = new TextBox
      {
        Text = text ?? string.Empty,
        IsReadOnly = true,
        TextWrapping = TextWrapping.Wrap,
        FontFamily = new System.Windows.Media.FontFamily("Consolas"),
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
      };
      // Close is both the cancel and the default button, so Escape and Enter close the window as
      // well as a click.
      var close = new Button { Content = "Close", Width = 75, IsCancel = true, IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
      close.Click += (s, e) => Close();

      var panel = new DockPanel { Margin = new Thickness(8) };
      // Close is docked to the bottom and added first, so the text box, as the last child, fills
      // the rest of the panel.
      DockPanel.SetDock(close, Dock.Bottom);
      panel.Children.Add(close);
      panel.Children.Add(textBox);
      Content = panel;
    }
  }
}
