// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: grid settings.
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials {
    public class PeGrid {
        public GridLineControl LineControl { get; set; }
        public GridStyle Style { get; set; }
        public bool InFront { get; set; }
        public PeGridOption Option { get; } = new PeGridOption();
    }
}
