using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Licensing
{
    /// <summary>
    /// Welcomes the user to an educational copy. It closes with true only when the copy is unlocked; a locked copy
    /// is told so, and LicensingServices.EduStartup then ends the program.
    /// </summary>
    public class EduWelcomeDialog : Window
    {
        public EduWelcomeDialog(EduManager manager)
        {
            Title = Product.Information.Name;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            bool unlocked = manager.State == EduState.Unlocked;
            var message = new TextBlock
            {
                Text = unlocked
                    ? "Welcome to the educational edition of " + Product.Information.ProductNameAndVersion + "."
                    : "This educational copy of " + Product.Information.Name + " is locked: its license could not be confirmed.",
                Margin = new Thickness(0, 0, 0, 8)
            };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (sender, e) => DialogResult = unlocked;

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(message);
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
