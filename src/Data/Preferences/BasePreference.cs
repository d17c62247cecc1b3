namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// One named preference the user can set. Its value is kept as text in the preferences
    /// file (see <see cref="UserPreferences"/>); each kind parses its own text.
    /// </summary>
    public abstract class BasePreference
    {
        protected BasePreference(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The name shown to the user and used as the key in the preferences file.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The value as text, as it is saved.
        /// </summary>
        public abstract string ValueText { get; }

        /// <summary>
        /// Sets the value from its text; false (and the value unchanged) if the text is not a
        /// valid value.
        /// </summary>
        public abstract bool SetValue(string text);

        /// <summary>
        /// Puts back the value the preference was made with.
        /// </summary>
        public abstract void ResetDefault();

        public override string ToString() => $"{Name} = {ValueText}";
    }
}
