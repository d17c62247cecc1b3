using System;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// Marks a string property that is picked from a list, the one its object's
    /// StringDropDownOptions gives.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StringComboBoxAttribute : Attribute
    {
    }
}
