using System;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// How a double property is written: the format and the decimals (-1 for the user's setting).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FormatAttribute : Attribute
    {
        public FormatAttribute(ETUnitFormat format, int decimals)
        {
            Format = format;
            Decimals = decimals;
        }

        public ETUnitFormat Format { get; }

        public int Decimals { get; }
    }
}
