using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Text helpers for WPF controls.
    /// </summary>
    public static class TextUtility
    {
        /// <summary>
        /// Gives the text block the font's family, size (points, 72 to the inch, turned into
        /// device-independent units, 96 to the inch), weight and style.
        /// </summary>
        public static void SetTextBlockFont(System.Drawing.Font font, TextBlock textBlock)
        {
            textBlock.FontFamily = new FontFamily(font.Name);
            textBlock.FontSize = font.SizeInPoints * 96.0 / 72.0;
            textBlock.FontWeight = font.Bold ? FontWeights.Bold : FontWeights.Normal;
            textBlock.FontStyle = font.Italic ? FontStyles.Italic : FontStyles.Normal;
        }
    }
}
