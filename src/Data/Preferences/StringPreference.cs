namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A text preference (a path, a name).
    /// </summary>
    public class StringPreference : BasePreference
    {
        private readonly string mDefault;
        private string mValue;

        public StringPreference(string name, string value)
            : base(name)
        {
            mDefault = value ?? string.Empty;
            mValue = mDefault;
        }

        public override string ValueText => mValue;

        /// <summary>
        /// Any text is a valid value; null is kept as empty text.
        /// </summary>
        public override bool SetValue(string text)
        {
            mValue = text ?? string.Empty;
            return true;
        }

        public override void ResetDefault()
        {
            mValue = mDefault;
        }
    }
}
