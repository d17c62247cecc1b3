using System;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// The text an enum value is shown as (e.g. "Between Nodes" for NodeDefined).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        /// <summary>
        /// The text shown for the value.
        /// </summary>
        public string Value { get; }
    }
}
