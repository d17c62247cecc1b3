using System;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// Marks a property that is edited in a dialog, the one its object's ShowDialog opens.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DialogControlAttribute : Attribute
    {
    }
}
