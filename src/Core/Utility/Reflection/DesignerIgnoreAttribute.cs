using System;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// Marks an enum value or a field that editors and designers leave out (an enum value so
    /// marked is not offered as a choice of its own).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DesignerIgnoreAttribute : Attribute
    {
    }
}
