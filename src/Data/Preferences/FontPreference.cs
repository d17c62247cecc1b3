using System.Drawing;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A font the user chose for a kind of text.
    /// </summary>
    public class FontPreference
    {
        public FontPreference(Font fontValue)
        {
            FontValue = fontValue;
        }

        public Font FontValue { get; }
    }
}
