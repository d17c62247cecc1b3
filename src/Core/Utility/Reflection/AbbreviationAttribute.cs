using System;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// The short symbol of a dimension, e.g. "t" for a thickness.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AbbreviationAttribute : Attribute
    {
        public AbbreviationAttribute(string abbreviation)
        {
            Abbreviation = abbreviation;
        }

        public string Abbreviation { get; }
    }
}
