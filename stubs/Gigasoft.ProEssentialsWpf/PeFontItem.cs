// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: one font: its face name
// and style.
namespace Gigasoft.ProEssentials {
    public class PeFontItem {
        public string Font { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
    }
}
