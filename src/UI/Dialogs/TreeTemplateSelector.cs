using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Simple selector that smiply examines the item to be displayed
    /// and proivdes a different datatemplate depending on whether the 
    /// root has an image and/or whether this is a root node or subnode.
    /// </summary>
    public class TreeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            ICategory category = item as ICategory;
            // A null result makes WPF fall back to its default presentation for the item.
            if (element == null || category == null) return null;

            bool hasImage = !string.IsNullOrEmpty(category.Image);
            // Roots are detected only by these exact, case-sensitive names. Name must not be null.
            bool isRoot = category.Name.Equals("IXRARIX") || category.Name.Equals("Custom");

            return FindResource(element, isRoot? 
                (hasImage ? "RootImageTemplate" : "RootTemplate") : 
                (hasImage ? "SubItemImageTemplate" : "SubItemTemplate"));
        }

        private DataTemplate FindResource(FrameworkElement e, string templateKey)
        {
            // FindResource throws if the key is not found in the element's resource scope. A
            // resource that is not a DataTemplate gives null.
            return e.FindResource(templateKey) as DataTemplate;
        }

    }
}
