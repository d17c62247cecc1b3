// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: what the user may do
// with the chart.
namespace Gigasoft.ProEssentials {
    public class PeUserInterface {
        public PeDialog Dialog { get; } = new PeDialog();
        public PeAllow Allow { get; } = new PeAllow();
        public PeScrollbar Scrollbar { get; } = new PeScrollbar();
        public PeHotSpot HotSpot { get; } = new PeHotSpot();
    }
}
