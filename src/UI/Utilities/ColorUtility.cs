namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Conversions between the colours the data keeps (System.Drawing) and the colours WPF draws
    /// with (System.Windows.Media).
    /// </summary>
    public static class ColorUtility
    {
        /// <summary>
        /// The same colour, alpha included, as a WPF colour.
        /// </summary>
        public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
