namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Helpers that can be chained on any object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Asserts that the value is not null (with the message, see <see cref="Debugging.AssertObject"/>)
        /// and returns it unchanged.
        /// </summary>
        public static T TeeAssertObject<T>(this T value, string message) where T : class
        {
            Debugging.AssertObject(value, message);
            return value;
        }

        /// <summary>
        /// True when the object is a <typeparamref name="T"/>.
        /// </summary>
        public static bool IsType<T>(this object value) => value is T;
    }
}
