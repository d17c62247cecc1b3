// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the fonts of the titles
// and labels.
namespace Gigasoft.ProEssentials {
    public class PeFont {
        public Enums.FontSize FontSize { get; set; }
        public PeFontItem MainTitle { get; } = new PeFontItem();
        public PeFontItem SubTitle { get; } = new PeFontItem();
        public PeFontItem Label { get; } = new PeFontItem();
    }
}
