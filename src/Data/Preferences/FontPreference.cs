using System;
using System.Drawing;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A font the user chose for a kind of text. A font given by its family, size and style is made
    /// when it is first read, so that preferences can be set up where no fonts are installed.
    /// </summary>
    public class FontPreference
    {
        private readonly Lazy<Font> mFontValue;

        public FontPreference(Font fontValue)
        {
            mFontValue = new Lazy<Font>(() => fontValue);
        }

        public FontPreference(string family, float size, FontStyle style = FontStyle.Regular)
        {
            mFontValue = new Lazy<Font>(() => new Font(family, size, style));
        }

        public Font FontValue => mFontValue.Value;
    }
}
