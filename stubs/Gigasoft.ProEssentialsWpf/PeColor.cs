// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: colours.
using System.Windows.Media;
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PeColor {
        public Color PointBorderColor { get; set; }
        public PeValues<Color> SubsetColors { get; } = new PeValues<Color>();
        public bool BitmapGradientMode { get; set; }
        public QuickStyle QuickStyle { get; set; }
        public Color Desk { get; set; }
    }
}
