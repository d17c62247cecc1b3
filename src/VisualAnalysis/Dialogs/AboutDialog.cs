/*
 * Builds a small fixed-size About window in code: a stack of text lines for the product name,
 * release date and licence details, and an OK button that closes it. Lines whose data is missing
 * are left out rather than shown blank.
 */
using System.Windows;
using System.Windows.Controls;

using IXRARIX.Core.Licensing;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// The program's name, version and release date, and the licence in force and its holder.
  /// </summary>
  public class AboutDialog : Window
  {
    public AboutDialog()
    {
      // Owner is null when there is no current application or main window; the start location
      // below then centres on the screen instead.
      Owner = Application.Current?.MainWindow;
      Title = "About";
      SizeToContent = SizeToContent.WidthAndHeight;
      ResizeMode = ResizeMode.NoResize;
      ShowInTaskbar = false;
      WindowStartupLocation = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

      var info = Product.Information;
      var panel = new StackPanel { Margin = new Thickness(16), MinWidth = 320 };
      // Falls back from the name-and-version text to the bare name, then to an empty string.
      panel.Children.Add(new TextBlock { Text = info.ProductNameAndVersion ?? info.Name ?? string.Empty, FontSize = 16, FontWeight = FontWeights.Bold });
      // A release date of DateTime.MinValue counts as unset, so no date line is added.
      if (info.ReleaseDate != System.DateTime.MinValue)
      {
        panel.Children.Add(new TextBlock { Text = "Released " + info.ReleaseDate.ToShortDateString(), Margin = new Thickness(0, 4, 0, 0) });
      }
      panel.Children.Add(new TextBlock { Text = "License: " + LicenseeInformation.LicenseText(LicenseeInformation.License) + " (" + LicenseeInformation.LevelText(LicenseeInformation.VALevel) + ")", Margin = new Thickness(0, 12, 0, 0) });
      if (!string.IsNullOrEmpty(LicenseeInformation.Company))
      {
        panel.Children.Add(new TextBlock { Text = "Licensed to: " + LicenseeInformation.Company });
      }
      if (!string.IsNullOrEmpty(LicenseeInformation.Engineer))
      {
        panel.Children.Add(new TextBlock { Text = "Engineer: " + LicenseeInformation.Engineer });
      }

      // Being both default and cancel, the button answers Enter and Esc as well as a click.
      var close = new Button { Content = "OK", Width = 75, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 16, 0, 0) };
      close.Click += (s, e) => Close();
      panel.Children.Add(close);
      Content = panel;
    }
  }
}
