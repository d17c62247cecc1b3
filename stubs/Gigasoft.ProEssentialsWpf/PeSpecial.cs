// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: output resolution.
namespace Gigasoft.ProEssentials {
    public class PeSpecial {
        public int DpiX { get; set; }
        public int DpiY { get; set; }
    }
}
