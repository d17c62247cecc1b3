using System;

namespace IXRARIX.Data
{
    /// <summary>
    /// One row of a property grid: a property of an object with its display settings.
    /// </summary>
    public interface IXRARIXPropertyInfo
    {
        /// <summary>
        /// The property's name, which the object's display methods are asked with.
        /// </summary>
        string ID { get; }

        Type PropertyType { get; }

        string DisplayName { get; }

        string Description { get; }

        string Category { get; }

        bool IsVisible { get; }

        bool IsPropertyReadOnly { get; }

        object GetRawValue();

        void SetValue(object value);
    }
}
