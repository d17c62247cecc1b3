namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Assertions. A failed assertion is reported to the <see cref="Log"/> and execution goes on:
    /// callers follow an assertion with their own fallback (a null or default result), and
    /// comments on them say the assertion only reports.
    /// </summary>
    public static class Debugging
    {
        public static void AssertCondition(bool condition, string message)
        {
            if (!condition)
                Fail(message);
        }

        public static void AssertObject(object value, string message)
        {
            if (value == null)
                Fail("Null object: " + message);
        }

        public static void AssertString(string value, string message)
        {
            if (string.IsNullOrEmpty(value))
                Fail("Empty string: " + message);
        }

        public static void CheckCondition(bool condition)
        {
            if (!condition)
                Fail("Check failed");
        }

        private static void Fail(string message)
        {
            Log.Error("Assertion failed: " + message + System.Environment.NewLine + System.Environment.StackTrace);
        }
    }
}
