using System.Drawing;
using System.Globalization;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A colour preference (the colour a kind of object is drawn in). It is saved as its ARGB
    /// value in hexadecimal ("FF0000FF" is opaque blue); a known colour name is also accepted.
    /// </summary>
    public class ColorPreference : BasePreference
    {
        private readonly Color mDefault;

        public ColorPreference(string name, Color value)
            : base(name)
        {
            mDefault = value;
            ColorValue = value;
        }

        /// <summary>
        /// The colour.
        /// </summary>
        public Color ColorValue { get; set; }

        public override string ValueText => ColorValue.ToArgb().ToString("X8", CultureInfo.InvariantCulture);

        public override bool SetValue(string text)
        {
            var value = text?.Trim().TrimStart('#');
            if (string.IsNullOrEmpty(value))
                return false;
            if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int argb))
            {
                // Six digits carry no alpha, and are taken as opaque.
                ColorValue = Color.FromArgb(value.Length <= 6 ? (argb | unchecked((int)0xFF000000)) : argb);
                return true;
            }
            var named = Color.FromName(value);
            if (!named.IsKnownColor)
                return false;
            ColorValue = named;
            return true;
        }

        public override void ResetDefault()
        {
            ColorValue = mDefault;
        }
    }
}
