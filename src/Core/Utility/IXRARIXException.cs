using System;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// The exception the program throws for its own errors.
    /// </summary>
    public class IXRARIXException : Exception
    {
        public IXRARIXException(string message)
            : base(message)
        {
        }

        public IXRARIXException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
