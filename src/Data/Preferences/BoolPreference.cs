/*
 * Holds an on/off preference and remembers its starting value so ResetDefault can restore it. It
 * writes itself as lowercase true or false and accepts any text that bool.TryParse reads.
 */
namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// An on/off preference.
    /// </summary>
    public class BoolPreference : BasePreference
    {
        private readonly bool mDefault;

        public BoolPreference(string name, bool value)
            : base(name)
        {
            mDefault = value;
            BoolValue = value;
        }

        public bool BoolValue { get; set; }

        public override string ValueText => BoolValue ? "true" : "false";

        public override bool SetValue(string text)
        {
            // Null text or unreadable text returns false and leaves BoolValue as it was.
            // bool.TryParse ignores case, so " TRUE " is read as true.
            if (!bool.TryParse(text?.Trim(), out bool value))
                return false;
            BoolValue = value;
            return true;
        }

        public override void ResetDefault()
        {
            BoolValue = mDefault;
        }
    }
}
