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
        /// A GDI font of the same family, size and style, for drawing text on bitmaps (a copy that
        /// the caller owns and may dispose).
        /// </summary>
        public static System.Drawing.Font ToDrawingFont(System.Drawing.Font font)
            => new System.Drawing.Font(font.FontFamily, font.Size, font.Style, font.Unit);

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
