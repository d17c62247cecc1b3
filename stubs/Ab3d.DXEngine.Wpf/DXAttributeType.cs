// Part of the stand-in for the outside DirectX renderer (Ab3d.DXEngine), written from its callers: renderer hints
// attached to WPF 3D objects. WPF ignores them; they are kept on the object so they can be read back.
using System.Collections.Generic;
using System.Windows;

namespace Ab3d.DirectX
{
    /// <summary>Kinds of renderer hint (the program passes numbers of its own choosing).</summary>
    public enum DXAttributeType
    {
        None = 0
    }

    /// <summary>Sets and reads renderer hints on WPF objects.</summary>
    public static class DXAttributeExtensions
    {
        private static readonly DependencyProperty AttributesProperty = DependencyProperty.RegisterAttached("DXAttributes",
            typeof(Dictionary<DXAttributeType, object>), typeof(DXAttributeExtensions), new PropertyMetadata(null));

        /// <summary>Gives the object a hint value.</summary>
        public static void SetDXAttribute(this DependencyObject target, DXAttributeType attributeType, object value)
        {
            var attributes = (Dictionary<DXAttributeType, object>)target.GetValue(AttributesProperty);
            if (attributes == null)
            {
                attributes = new Dictionary<DXAttributeType, object>();
                target.SetValue(AttributesProperty, attributes);
            }
            attributes[attributeType] = value;
        }

        /// <summary>The hint value given to the object, or null.</summary>
        public static object GetDXAttribute(this DependencyObject target, DXAttributeType attributeType)
        {
            var attributes = (Dictionary<DXAttributeType, object>)target.GetValue(AttributesProperty);
            return attributes != null && attributes.TryGetValue(attributeType, out object value) ? value : null;
        }
    }
}
