using System;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// The words a bool property is shown with, e.g. "Yes" and "No".
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BooleanTextAttribute : Attribute
    {
        public BooleanTextAttribute(string trueText, string falseText)
        {
            TrueText = trueText;
            FalseText = falseText;
        }

        public string TrueText { get; }

        public string FalseText { get; }
    }
}
